/*
 * Each platform saves a view's given area as an image at a path.
 */
using Xamarin.Forms;

namespace Helpers.Xamarin.PlatformSpecific
{
    public interface IViewToImage
    {
        void SaveAsImage(View view, Rectangle size, string path);
    }
}
