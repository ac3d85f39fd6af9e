/*
 * Opens the Android share chooser for a file and reports the outcome through optional commands.
 * Show picks a MIME type from the file extension, builds a FileProvider URI and starts the chooser
 * on the static Activity. It then hooks the ActivityResult event, whose handler runs the ok or
 * cancel command once and unhooks itself. Activity must be set before Show, and a second Show
 * before the result arrives replaces the stored commands.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using AndroidX.Core.Content;
using Helpers.Tests;
using Helpers.Xamarin.PlatformSpecific;
using Java.IO;
using Prism.Commands;
using Result = Android.App.Result;

namespace Helpers.Android.DeviceImplementations
{
    public class ShareImplementation : IShare
    {
        public static FormsAppCompatActivityEx Activity { get; set; }
        
        private DelegateCommand _okCommand;
        
        private DelegateCommand _cancelCommand;
        
        public Task Show(string title, string message, string filePath, DelegateCommand okCommand = null, DelegateCommand cancelCommand = null)
        {
            _okCommand = okCommand;
            _cancelCommand = cancelCommand;
            // With no '.', LastIndexOf returns -1, so the whole lowercased path is taken as the
            // extension and matches no case. "Report.PDF" yields "pdf".
            string fileExtension = filePath.Substring(filePath.LastIndexOf(".", StringComparison.InvariantCulture) + 1).ToLower();
            string mimeType = string.Empty;

            switch (fileExtension)
            {
                case "pdf":
                    mimeType = "application/pdf";
                    break;
                case "csv":
                    mimeType = "text/csv";
                    break;
                case "png":
                    mimeType = "image/png";
                    break;
                case "jpeg":
                case "jpg":
                    mimeType = "image/jpeg";
                    break;
                default:
                    mimeType = "application/octet-stream";
                    break;
            }

            var sendIntent = new Intent(Intent.ActionSend);
            sendIntent.SetType(mimeType);

            var sendFile = new File(filePath);
            global::Android.Net.Uri sendFileUri = 
                FileProvider.GetUriForFile(Activity, Activity.ApplicationContext.PackageName + ".fileprovider", sendFile);
                
            sendIntent.PutExtra(Intent.ExtraStream, sendFileUri);
            sendIntent.PutExtra(Intent.ExtraText, string.Empty);
            sendIntent.PutExtra(Intent.ExtraSubject, message ?? string.Empty);
            
            var chooserIntent = Intent.CreateChooser(sendIntent, title ?? string.Empty);
            chooserIntent.SetFlags(ActivityFlags.ClearTop);
            
            // Removing before adding keeps at most one subscription, so repeated Show calls never
            // run the commands twice.
            Activity.ActivityResult -= Activity_ActivityResult;
            Activity.ActivityResult += Activity_ActivityResult;
            Activity.StartActivityForResult(chooserIntent, 0);

            // Completes at once, before the user picks anything. The outcome arrives later through
            // Activity_ActivityResult.
            return Task.FromResult(true);
        }

        private void Activity_ActivityResult(int request, Result result, Intent intent)
        {
            LogStream.WriteLine(
                $"Activity_ActivityResult request: {request}, result: {result}, data: {intent}");

            Activity.ActivityResult -= Activity_ActivityResult;
            // Only Result.Ok runs the ok command, and every other result code runs the cancel
            // command.
            if (result == Result.Ok)
            {
                _okCommand?.Execute();
            }
            else
            {
                _cancelCommand?.Execute();
            }
        }
    }
}
