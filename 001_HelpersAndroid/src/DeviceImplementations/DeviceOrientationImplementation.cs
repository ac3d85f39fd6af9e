/*
 * Returns the safe area as a top inset equal to the status bar height, read from the static
 * Activity's resources. Activity must be set before GetSafeArea is called.
 */
using Android.App;
using Helpers.Xamarin.PlatformSpecific;
using Xamarin.Forms;

namespace Helpers.Android.DeviceImplementations
{
    public class DeviceOrientationImplementation : DeviceOrientation, IDeviceOrientation
    {
        public static Activity Activity { get; set; }
        /// <summary>
        /// The top inset is the status bar height.
        /// </summary>
        public override Thickness GetSafeArea()
        {
            var statusBarHeight = GetStatusBarHeight();
            return new Thickness(0, statusBarHeight, 0, 0);
        }

        private double GetStatusBarHeight()
        {
            // If the "status_bar_height" resource is not found, -1 is divided by density, so the
            // inset comes out negative.
            double result = -1;

            int resourceId = Activity.Resources.GetIdentifier("status_bar_height", "dimen", "android");
            if (resourceId > 0)
            {
                result = Activity.Resources.GetDimensionPixelSize(resourceId);
            }

            float density = Activity.Resources.DisplayMetrics.Density;
            // Converts pixels to device-independent units: 48 px at density 2.0 gives 24.
            return result / density;
        }
    }
}
