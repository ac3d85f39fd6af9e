/*
 * Finds where a Xamarin.Forms element's native Android view sits on screen, either in
 * device-independent units or in raw pixels. Both methods get the view through the element's
 * renderer. If no renderer exists, they fall back to sentinel coordinates instead of throwing.
 */
using System.Drawing;
using Android.Views;
using Helpers.Xamarin.PlatformSpecific;
using Xamarin.Forms;

namespace Helpers.Android.DeviceImplementations
{
    public class LocationImplementation : ILocation
    {
        /// <summary>
        /// Return the coordinates of the element in DeviceIndependentPixels
        /// </summary>
        public PointF GetCoordinates(VisualElement element)
        {
            global::Android.Views.View androidView = global::Xamarin.Forms.Platform.Android.Platform.GetRenderer(element)?.View;

            var pixelCoordinates = new int[2];

            // density stays null when the element has no renderer view, and that null carries
            // through the divisions below.
            float? density = androidView?.Context.Resources.DisplayMetrics.Density;
            androidView?.GetLocationOnScreen(pixelCoordinates);

            // A view at pixel 300 with density 2.0 gives 150. Without a view, x and y are null and
            // become NegativeInfinity.
            float? x = pixelCoordinates[0] / density;
            float? y = pixelCoordinates[1] / density;

            return new PointF(x ?? float.NegativeInfinity, y ?? float.NegativeInfinity);
        }

        /// <summary>
        /// Return the coordinates of the element in pixels
        /// </summary>
        public PointF GetCoordinatesInPixels(VisualElement element)
        {
            global::Android.Views.View androidView = global::Xamarin.Forms.Platform.Android.Platform.GetRenderer(element)?.View;

            int[] pixelCoordinates = new int[2];
            // With no view, the array keeps its zeros, so the result is (0, 0). That cannot be
            // told apart from a view at the top-left corner.
            androidView?.GetLocationOnScreen(pixelCoordinates);

            return new PointF(pixelCoordinates[0], pixelCoordinates[1]);
        }
    }
}
