/*
 * Lets each platform switch the app icon to one chosen by name.
 */
namespace Helpers.Xamarin.PlatformSpecific
{
    public interface IChangeIconService
    {
        void ChangeIcon(string iconName);
    }
}
