/*
 * Plays the standard Android click sound through the element's native view for press feedback. All
 * three methods use the same Click effect, and each returns without a sound when the element is
 * null or has no rendered view.
 */
using Android.Views;
using Helpers.Xamarin.PlatformSpecific;
using Xamarin.Forms;

namespace Helpers.Android.DeviceImplementations
{
    public class SystemSoundPlayerImplementation : ISystemSoundPlayer
    {
        public void PlayPressClick(VisualElement element)
        {
            if (element == null)
            {
                return;
            }

            // The element may not be rendered yet, so the renderer lookup can yield no view.
            global::Android.Views.View androidView = global::Xamarin.Forms.Platform.Android.Platform.GetRenderer(element)?.View;
            if (androidView == null)
            {
                return;
            }
            
            androidView.PlaySoundEffect(SoundEffects.Click);
        }

        public void PlayPressDelete(VisualElement element)
        {
            if (element == null)
            {
                return;
            }

            global::Android.Views.View androidView = global::Xamarin.Forms.Platform.Android.Platform.GetRenderer(element)?.View;
            if (androidView == null)
            {
                return;
            }
            // The delete press uses the same Click effect as a plain press.
            androidView.PlaySoundEffect(SoundEffects.Click);
        }

        public void PlayPressModifier(VisualElement element)
        {
            if (element == null)
            {
                return;
            }

            global::Android.Views.View androidView = global::Xamarin.Forms.Platform.Android.Platform.GetRenderer(element)?.View;
            if (androidView == null)
            {
                return;
            }
        
            // The modifier press also uses the Click effect, so all three press kinds sound
            // identical.
            androidView.PlaySoundEffect(SoundEffects.Click);
        }
    }
}
