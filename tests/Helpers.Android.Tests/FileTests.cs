/*
 * Checks the Android helpers that produce or send files: rendering a Forms view to a PNG,
 * downloading over HTTP into external storage, and sharing through a chooser intent. Each test
 * class instance writes into its own temporary folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Helpers.Android.DeviceImplementations;
using Prism.Commands;
using SkiaSharp;
using Xamarin.Forms;
using Xunit;
using Application = Android.App.Application;

namespace Helpers.Android.Tests
{
    public class FileTests
    {
        /// <summary>
        /// Created again for each test instance, so files from one test never meet another's.
        /// </summary>
        private readonly string _folder = Directory.CreateTempSubdirectory().FullName;

        [Fact]
        public void ViewToImageWritesThePngInPixelsOnWhite()
        {
            Application.Context = new Application();
            Application.Context.Resources.DisplayMetrics.Density = 2;
            var view = new StackLayout { Padding = 10, Children = { new BoxView { BackgroundColor = Color.Red, HeightRequest = 20 } } };
            var path = Path.Combine(_folder, "bill.png");

            // Density 2 turns the 100×50 rectangle into a 200×100 bitmap. The box starts at 10
            // units of padding, which is 20 px, and is 20 units tall, so it covers y 20 to 60 px.
            // That puts pixel (30, 30) on red and (30, 70) below the box on white.
            new ViewToImageImplementation().SaveAsImage(view, new Rectangle(0, 0, 100, 50), path);

            using var image = SKBitmap.Decode(path);
            Assert.Equal((200, 100), (image.Width, image.Height));
            Assert.Equal(SKColors.White, image.GetPixel(10, 10));
            Assert.Equal(SKColors.Red, image.GetPixel(30, 30));
            Assert.Equal(SKColors.White, image.GetPixel(30, 70));

            new ViewToImageImplementation().SaveAsImage(new ContentView { BackgroundColor = Color.Blue }, new Rectangle(0, 0, 100, 50), path);
            using var filled = SKBitmap.Decode(path);
            // A background colour on the view itself fills the image up to its last pixel.
            Assert.Equal(SKColors.Blue, filled.GetPixel(199, 99));
        }

        [Fact]
        public async Task DownloaderSavesTheFileAndReportsFailures()
        {
            global::Android.OS.Environment.ExternalStorageDirectory = new Java.IO.File(_folder);
            // Binding to port 0 gets a free port from the OS. The probe is stopped at once so that
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using var server = new HttpListener();
            server.Prefixes.Add($"http://127.0.0.1:{port}/");
            server.Start();
            _ = Task.Run(async () =>
            {
                while (server.IsListening)
                {
                    var context = await server.GetContextAsync();
                    // Only /tips.csv answers 200. Every other path gets 404, though a body is
                    // written either way.
                    context.Response.StatusCode = context.Request.Url.AbsolutePath == "/tips.csv" ? 200 : 404;
                    await context.Response.OutputStream.WriteAsync(new byte[] { 49, 53 });
                    context.Response.Close();
                }
            });
            var downloader = new DownloaderImplementation();
            var results = new List<bool>();

            foreach (var url in new[] { $"http://127.0.0.1:{port}/tips.csv", $"http://127.0.0.1:{port}/gone.csv", "no url" })
            {
                var done = new TaskCompletionSource<bool>();
                // The local handler captures this pass's TaskCompletionSource. It is removed after
                // the await, so the next URL completes its own task. TrySetResult ignores any
                // repeat event.
                downloader.OnFileDownloaded += Downloaded;
                downloader.DownloadFile(url, "Downloads");
                results.Add(await done.Task);
                downloader.OnFileDownloaded -= Downloaded;

                void Downloaded(object sender, Helpers.Xamarin.PlatformSpecific.DownloadEventArgs args) => done.TrySetResult(args.FileSaved);
            }

            // A 404 and a malformed URL both report FileSaved false.
            Assert.Equal(new[] { true, false, false }, results);
            Assert.Equal("15", File.ReadAllText(Path.Combine(_folder, "Downloads", "tips.csv")));
        }

        [Fact]
        public async Task ShareSendsTheFileWithItsMimeTypeAndRunsOkOrCancel()
        {
            // The package name becomes part of the file provider authority in the content URI
            // checked at the end.
            Application.Context = new Application { PackageName = "ch.example.tip" };
            var activity = new MainActivity();
            ShareImplementation.Activity = activity;
            var share = new ShareImplementation();
            var results = new List<string>();
            var types = new List<string>();

            foreach (var file in new[] { "bill.pdf", "bill.CSV", "bill.png", "bill.jpg", "bill" })
            {
                await share.Show("Share", "Bill", Path.Combine(_folder, file), new DelegateCommand(() => results.Add("ok")), new DelegateCommand(() => results.Add("cancel")));
                types.Add(((Intent)activity.StartedIntent.Extras[Intent.ExtraIntent]).Type);
                // The chooser is finished by hand after Show returns. Only the pdf pass returns
                // Ok, so only its ok command runs.
                activity.FinishStartedActivity(file == "bill.pdf" ? Result.Ok : Result.Canceled);
            }

            // A further finish after the loop adds nothing to results, which still holds exactly
            // five entries.
            activity.FinishStartedActivity(Result.Ok);
            var sent = (Intent)activity.StartedIntent.Extras[Intent.ExtraIntent];
            Assert.Equal(new[] { "application/pdf", "text/csv", "image/png", "image/jpeg", "application/octet-stream" }, types);
            Assert.Equal(new[] { "ok", "cancel", "cancel", "cancel", "cancel" }, results);
            // The last intent is for the extensionless "bill", and its stream URI is the authority
            // followed by root and the file's full path.
            Assert.Equal($"content://ch.example.tip.fileprovider/root{_folder}/bill", sent.Extras[Intent.ExtraStream].ToString());
        }
    }
}
