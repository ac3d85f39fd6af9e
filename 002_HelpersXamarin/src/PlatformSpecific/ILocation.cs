/*
 * Platform lookup of a view's position as a PointF, in plain units or in pixels.
 */
using System.Drawing;
using Xamarin.Forms;

namespace Helpers.Xamarin.PlatformSpecific
{
    public interface ILocation
    {
        PointF GetCoordinates(VisualElement view);
        PointF GetCoordinatesInPixels(VisualElement view);
    }
}
