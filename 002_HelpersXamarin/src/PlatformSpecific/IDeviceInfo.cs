/*
 * Platform queries for Android API level and installer, flag emoji support, and accessibility font
 * scale.
 */
namespace Helpers.Xamarin.PlatformSpecific
{
    public interface IDeviceInfo
    {
        int GetAndroidApiLevel();
        string GetAndroidInstallerPackageName();

        bool CanShowFlagEmoji { get; }

        double GetAccessibilityFontScale();
    }
}
