/*
 * Reports whether the system is in light or dark mode by reading the night bits of the static
 * Activity's configuration, so Activity must be set before use.
 */
using Android.App;
using Android.Content.Res;
using Android.OS;
using Helpers.Xamarin.PlatformSpecific;
using System.Threading.Tasks;

namespace Helpers.Android.DeviceImplementations
{
    public class SystemThemeImplementation : ISystemTheme
    {
        public static Activity Activity { set; get; }

        public Task<Theme> GetOperatingSystemTheme()
        {
            // Before API 8
            if (Build.VERSION.SdkInt < BuildVersionCodes.Froyo)
                return Task.FromResult(Theme.Unknown);

            // Masking keeps only the night bits, and an undefined night mode yields Unknown.
            switch (Activity.Resources.Configuration.UiMode & UiMode.NightMask)
            {
                case UiMode.NightNo:
                    return Task.FromResult(Theme.Light);
                case UiMode.NightYes:
                    return Task.FromResult(Theme.Dark);
                default:
                    return Task.FromResult(Theme.Unknown);
            }
        }
    }
}
