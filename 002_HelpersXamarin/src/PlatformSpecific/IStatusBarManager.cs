/*
 * Platform control of the status bar style per page, plus Android bar colours and status bar
 * height.
 */
using Xamarin.Forms;

namespace Helpers.Xamarin.PlatformSpecific
{
    public interface IStatusBarManager
    {
        void SetStatusBarStyle(Page page, StatusBarStyle style, bool animated);
        void SetStatusBarColorOnAndroid(Color color);
        void SetNavigationBarColorOnAndroid(Color color);
        double GetStatusBarHeightOnAndroid();
    }

    /// <summary>
    /// Only Default is numbered; DarkText, WhiteText and Hidden follow as 1, 2 and 3.
    /// </summary>
    public enum StatusBarStyle{Default=0,DarkText,WhiteText, Hidden}
}
