/*
 * Event data that reports whether a download's file was saved, given at construction.
 */
namespace Helpers.Xamarin.PlatformSpecific
{
    public class DownloadEventArgs : System.EventArgs
    {
        public bool FileSaved;
        public DownloadEventArgs(bool fileSaved)
        {
            FileSaved = fileSaved;
        }
    }
}
