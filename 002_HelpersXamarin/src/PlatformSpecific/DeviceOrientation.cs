/*
 * Contract for reading the screen's safe-area insets as a Thickness; derived classes must supply
 * GetSafeArea.
 */
using Xamarin.Forms;

namespace Helpers.Xamarin.PlatformSpecific
{
    public abstract class DeviceOrientation : IDeviceOrientation
    {
        public abstract Thickness GetSafeArea();
    }
}
