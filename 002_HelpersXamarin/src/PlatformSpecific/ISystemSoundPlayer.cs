/*
 * Each platform plays click and delete sounds tied to an element.
 */
using Xamarin.Forms;

namespace Helpers.Xamarin.PlatformSpecific
{
    public interface ISystemSoundPlayer
    {
        void PlayPressClick(VisualElement element);
        void PlayPressDelete(VisualElement element);

    }
}
