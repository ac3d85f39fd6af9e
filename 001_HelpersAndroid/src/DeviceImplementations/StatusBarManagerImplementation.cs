/*
 * Controls the Android status and navigation bars of the Activity stored in the static Activity
 * property, which must be set before any method here is used. Styles toggle the light-status-bar
 * flag on the window's decor view, and colours are set on the window directly. The bar height is
 * read from the system dimension resource and converted to density-independent units.
 */
using Android.App;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Helpers.Xamarin.PlatformSpecific;
using Application = Android.App.Application;

namespace Helpers.Android.DeviceImplementations
{
    public class StatusBarManagerImplementation : IStatusBarManager
    {
        public static Activity Activity {get; set;}

        /// <summary>
        /// page and animated are ignored; only WhiteText and DarkText change anything.
        /// </summary>
        public void SetStatusBarStyle(Page page,StatusBarStyle style, bool animated)
        {
			switch (style)
			{
				case StatusBarStyle.WhiteText:
					SetDarkTheme();
					break;
				case StatusBarStyle.DarkText:
					SetLightTheme();
					break;
			}
        }

        public void SetStatusBarColorOnAndroid(global::Xamarin.Forms.Color color)
        {
            var window = GetCurrentWindow();
            window?.SetStatusBarColor(color.ToAndroid());
        }

        public void SetNavigationBarColorOnAndroid(global::Xamarin.Forms.Color color)
        {
            var window = GetCurrentWindow();
            window?.SetNavigationBarColor(color.ToAndroid());
        }

        public double GetStatusBarHeightOnAndroid()
        {
            // This stays -1 if the system dimension is not found, which gives a negative result
            // after the division.
            var result = -1;

            var resourceId = Activity.Resources.GetIdentifier("status_bar_height", "dimen", "android");

            if (resourceId > 0)
            {
                result = Activity.Resources.GetDimensionPixelSize(resourceId);
            }

            var resources = Activity.Resources;
            var metrics = resources.DisplayMetrics;
            // Pixels are converted to density-independent units, e.g. 72 px at density 3 gives 24.
            var ratio = metrics.Density;
            return  result / ratio;
        }

        public void SetDarkTheme()
        {
            // The light status bar flag exists from Android 6.0 (API 23), so older versions are
            // left unchanged. On newer versions the window change is posted to the main thread.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    var window = GetCurrentWindow();
                    // Clearing all flags removes the light status bar flag, so the system draws
                    // light icons and text.
                    window.DecorView.SystemUiVisibility = global::Android.Views.StatusBarVisibility.Visible;
                });
            }
        }

        public void SetLightTheme()
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    var window = GetCurrentWindow();
                    // The light status bar flag makes the system draw dark icons and text.
                    window.DecorView.SystemUiVisibility = (global::Android.Views.StatusBarVisibility)global::Android.Views.SystemUiFlags.LightStatusBar;
                });
            }
        }

        global::Android.Views.Window GetCurrentWindow()
        {
            return Activity.Window;
        }
    }
}
