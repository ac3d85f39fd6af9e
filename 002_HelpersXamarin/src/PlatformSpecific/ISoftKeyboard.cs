/*
 * Each platform hides the on-screen keyboard on request.
 */
namespace Helpers.Xamarin.PlatformSpecific
{
    public interface ISoftKeyboard
    {
        void HideKeyboard();
    }
}
