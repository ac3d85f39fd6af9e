using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Android.App;
using Firebase.RemoteConfig;
using Helpers.Android;
using Helpers.Android.DeviceImplementations;
using Helpers.Xamarin.Effects;
using Helpers.Xamarin.PlatformSpecific;
using Prism.Commands;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Xamarin.Forms.Color;

namespace HelpersAndroid.Example
{
    /// <summary>
    /// The app's activity: starts Forms and shows the app's page.
    /// </summary>
    public class MainActivity : FormsAppCompatActivityEx
    {
        public MainActivity()
        {
            global::Xamarin.Forms.Platform.Android.Forms.Init(this, null);
            StatusBarManagerImplementation.Activity = this;
            DeviceOrientationImplementation.Activity = this;
            SystemThemeImplementation.Activity = this;
            ShareImplementation.Activity = this;
        }

        public void Show(Page page)
        {
            LoadApplication(new global::Xamarin.Forms.Application { MainPage = page });
        }
    }

    public static class Program
    {
        public static async Task Main()
        {
            var activity = new MainActivity();
            // The device: a 72 px status bar at density 3.
            activity.Resources.DisplayMetrics.Density = 3;
            activity.Resources.SetDimension("status_bar_height", "dimen", "android", 72);

            var effect = new LongPressedEffect();
            effect.Tapped += (sender, args) => Console.WriteLine("Tapped");
            var total = new Button { Text = "Total", BackgroundColor = Color.Orange, HeightRequest = 40 };
            total.SetValue(LongPressedEffect.CommandProperty, new Command(() => Console.WriteLine("Long pressed: command ran")));
            total.Effects.Add(effect);
            var page = new ContentPage { Content = new StackLayout { Padding = 20, Children = { total } } };
            activity.Show(page);
            var native = ((global::Android.Views.ViewGroup)Platform.GetRenderer(total).View).GetChildAt(0);
            native.PerformLongClick();
            native.PerformClick();

            new StatusBarManagerImplementation().SetStatusBarColorOnAndroid(Color.DarkBlue);
            Console.WriteLine($"Status bar colour {activity.Window.StatusBarColor}, safe area top {new DeviceOrientationImplementation().GetSafeArea().Top}");
            var device = new DeviceInfoImplementation();
            Console.WriteLine($"API level {device.GetAndroidApiLevel()}, animations enabled {device.AreAnimationsEnabled()}, theme {await new SystemThemeImplementation().GetOperatingSystemTheme()}");

            FirebaseRemoteConfig.Instance.ServerValues = new System.Collections.Generic.Dictionary<string, string> { ["tip_percent"] = "15" };
            var remoteConfig = new FirebaseRemoteConfigImplementation();
            await remoteConfig.InitAsync(new System.Collections.Generic.Dictionary<string, object> { ["tip_percent"] = 10L });
            Console.WriteLine($"Remote tip % before fetch {remoteConfig.GetLong("tip_percent")}");
            await remoteConfig.FetchAndActiveAsync();
            Console.WriteLine($"Remote tip % after fetch {remoteConfig.GetLong("tip_percent")}");

            var location = new LocationImplementation().GetCoordinatesInPixels(total);
            Console.WriteLine($"Button at {location.X},{location.Y} px");
            new HapticFeedbackImplementation().PerformHapticFeedback(total, FeedbackType.LongPress);
            new SystemSoundPlayerImplementation().PlayPressClick(total);

            var image = Path.Combine(Path.GetTempPath(), "bill.png");
            new ViewToImageImplementation().SaveAsImage(page.Content, new Rectangle(0, 0, 200, 80), image);
            Console.WriteLine($"Saved {image}, {new FileInfo(image).Length} bytes");
            await new ShareImplementation().Show("Share", "The bill", image, new DelegateCommand(() => Console.WriteLine("Shared")));
            Console.WriteLine($"Sharing {activity.StartedIntent}");
            activity.FinishStartedActivity(Result.Ok);

            await Download();
        }

        /// <summary>
        /// Serves one file on this machine and downloads it.
        /// </summary>
        private static async Task Download()
        {
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            var serving = Task.Run(async () =>
            {
                var context = await listener.GetContextAsync();
                var body = System.Text.Encoding.UTF8.GetBytes("tip,15");
                await context.Response.OutputStream.WriteAsync(body);
                context.Response.Close();
            });
            var downloaded = new TaskCompletionSource<bool>();
            var downloader = new DownloaderImplementation();
            downloader.OnFileDownloaded += (sender, args) => downloaded.SetResult(args.FileSaved);
            downloader.DownloadFile($"http://127.0.0.1:{port}/tips.csv", "Example");
            Console.WriteLine($"Downloaded: {await downloaded.Task}");
            await serving;
            listener.Stop();
        }
    }
}
