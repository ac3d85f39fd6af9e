/*
 * Hides or shows the Android soft keyboard through the system InputMethodManager. Hiding needs an
 * Activity for the focused window token, and the static Activity is used when the application
 * context is not one.
 */
using Android.App;
using Android.Views.InputMethods;
using Helpers.Xamarin.PlatformSpecific;
using Xamarin.Forms;

namespace Helpers.Android.DeviceImplementations
{
    public class SoftKeyboardImplementation : ISoftKeyboard
    {
        public static Activity Activity { get; set; }
        public void HideKeyboard()
        {
            var context = global::Android.App.Application.Context;

            var inputMethod = context.GetSystemService(global::Android.App.Application.InputMethodService) as InputMethodManager;

            // If the context is not an Activity, the static Activity must have been set.
            var activity = context as Activity ?? Activity;
            // With nothing focused, token is null and is passed on as null.
            var token = activity.CurrentFocus?.WindowToken;

            inputMethod.HideSoftInputFromWindow(token, HideSoftInputFlags.None);
            // Clearing focus from the decor view stops a focused field from keeping the caret
            // after the keyboard hides.
            activity.Window.DecorView.ClearFocus();
        }

        public void ShowKeyboard(VisualElement element)
        {
            global::Android.Views.View androidView = global::Xamarin.Forms.Platform.Android.Platform.GetRenderer(element)?.View;

            var context = global::Android.App.Application.Context;
            InputMethodManager inputMethodManager = 
                context.GetSystemService(global::Android.App.Application.InputMethodService) as InputMethodManager;
            
            // androidView is null when the element has no renderer, and it is passed as is.
            inputMethodManager.ShowSoftInput(androidView, ShowFlags.Forced);
        }
    }
}
