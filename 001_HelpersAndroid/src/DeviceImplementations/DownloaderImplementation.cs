/*
 * Downloads a URL into a folder under the device's external storage and reports the outcome
 * through OnFileDownloaded. DownloadFile only starts the transfer, and the later success or
 * failure arrives through Completed. If the request cannot even be started, the event is raised
 * with false at once.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using Android.OS;
using Helpers.Xamarin.PlatformSpecific;

namespace Helpers.Android.DeviceImplementations
{
    public class DownloaderImplementation : IDownloader
    {
        public event EventHandler<DownloadEventArgs> OnFileDownloaded;

        public void DownloadFile(string url, string folder)
        {
            var envPath = global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
            var docsFolder = Path.Combine(envPath, folder);
            // This runs outside the try, so a failure creating the folder reaches the caller
            // instead of the event.
            Directory.CreateDirectory(docsFolder);

            try
            {
                var client = new WebClient();
                client.DownloadFileCompleted += Completed;
                var fileName = Path.Combine(docsFolder, Path.GetFileName(url));
                client.DownloadFileAsync(new Uri(url), fileName);
            }
            catch (Exception)
            {
                OnFileDownloaded?.Invoke(this, new DownloadEventArgs(false));
            }
        }

        private void Completed(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                OnFileDownloaded?.Invoke(this, new DownloadEventArgs(false));
                return;
            }

            OnFileDownloaded?.Invoke(this, new DownloadEventArgs(true));
        }
    }
}
