/*
 * App theme choices, with Unknown for when no theme can be determined.
 */
namespace Helpers.Xamarin.PlatformSpecific
{
    public enum Theme
    {
        Light,
        Dark,
        Unknown
    }
}
