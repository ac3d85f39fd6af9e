/*
 * The theme (light or dark) that the operating system is set to.
 */
using System.Threading.Tasks;

namespace Helpers.Xamarin.PlatformSpecific
{
    public interface ISystemTheme
    {
        Task<Theme> GetOperatingSystemTheme();
    }
}
