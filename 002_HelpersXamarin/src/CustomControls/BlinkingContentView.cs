/*
 * Content view that starts a blink animation when IsBlinking becomes true and aborts the animation
 * named BlinkAnimation when it becomes false.
 */
using Xamarin.Forms;
using Helpers.Xamarin.Animation;

namespace Helpers.Xamarin.CustomControls
{
    public class BlinkingContentView : ContentView
    {
        public static readonly BindableProperty IsBlinkingProperty = BindableProperty.Create(
            "IsBlinking", typeof(bool), typeof(BlinkingContentView), false, propertyChanged: IsBlinkingPropertyChanged);

        public bool IsBlinking { get { return (bool) GetValue(IsBlinkingProperty); } }

        private static async void IsBlinkingPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (BlinkingContentView) bindable;

            // The callback re-reads IsBlinking each time it is called, rather than capturing the
            // value at the start.
            if (control.IsBlinking) { control.BlinkAnimation(() => { return control.IsBlinking; }); }
            else { control.AbortAnimation("BlinkAnimation"); }
        }
    } 
}
