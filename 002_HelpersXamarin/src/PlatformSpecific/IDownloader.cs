/*
 * Downloads a file into a folder and reports through OnFileDownloaded whether it was saved.
 */
using System;

namespace Helpers.Xamarin.PlatformSpecific
{
    public interface IDownloader
    {
        event EventHandler<DownloadEventArgs> OnFileDownloaded;

        void DownloadFile(string url, string folder);
    }
}
