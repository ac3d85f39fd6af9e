/*
 * Each platform reports the screen's safe-area insets as a Thickness.
 */
using Xamarin.Forms;

namespace Helpers.Xamarin.PlatformSpecific
{
    public interface IDeviceOrientation
    {
        Thickness GetSafeArea();
    }
}
