/*
 * Runs the Android helper implementations against an activity whose device state this program sets
 * itself, and prints what each one produced. Creating MainActivity gives several implementations
 * their activity through static properties, so it comes first. Main then sets one piece of state
 * before each call: display density, a status bar dimension, the installer, global settings, night
 * mode and remote config server values. It reads results back from the window, views, intents and
 * services. Download serves two files from a local HttpListener and awaits the OnFileDownloaded
 * event for each.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Views.InputMethods;
using Com.Instabug.Bug;
using Firebase.RemoteConfig;
using Helpers.Android;
using Helpers.Android.DeviceImplementations;
using Helpers.Xamarin.Effects;
using Helpers.Xamarin.Exceptions;
using Helpers.Xamarin.PlatformSpecific;
using Prism.Commands;
using SkiaSharp;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Application = Android.App.Application;
using Color = Xamarin.Forms.Color;

namespace HelpersAndroid.Example
{
    /// <summary>
    /// The app's activity: starts Forms, gives the implementations the activity and shows a page.
    /// </summary>
    public class MainActivity : FormsAppCompatActivityEx
    {
        public MainActivity()
        {
            global::Xamarin.Forms.Platform.Android.Forms.Init(this, null);
            // These are static properties, so every instance of each implementation uses this one
            // activity, and a later MainActivity would replace it for all of them.
            StatusBarManagerImplementation.Activity = this;
            DeviceOrientationImplementation.Activity = this;
            SystemThemeImplementation.Activity = this;
            ShareImplementation.Activity = this;
            SoftKeyboardImplementation.Activity = this;
        }

        /// <summary>
        /// Each call loads a new Forms application, replacing the page shown before.
        /// </summary>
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
            // The status bar height is registered under the name, type and package that a lookup
            // by identifier uses, so the height can be found by name.
            activity.Resources.SetDimension("status_bar_height", "dimen", "android", 72);
            activity.ActivityResult += (request, result, data) => Console.WriteLine($"Activity result: request {request}, {result}");

            var effect = new LongPressedEffect();
            effect.Tapped += (sender, args) => Console.WriteLine("Tapped");
            var total = new Button { Text = "Total", BackgroundColor = Color.Orange, HeightRequest = 40 };
            // The command and its parameter are attached properties of the button, so a long press
            // is expected to print the parameter "total".
            total.SetValue(LongPressedEffect.CommandProperty, new Command(parameter => Console.WriteLine($"Long pressed: command ran with {parameter}")));
            total.SetValue(LongPressedEffect.CommandParameterProperty, "total");
            total.Effects.Add(effect);
            var page = new ContentPage { Content = new StackLayout { Padding = 20, Children = { total } } };
            activity.Show(page);
            // The renderer's view is a ViewGroup, and its first child is the native view that
            // receives first a long click and then a plain click, one for each path of the effect.
            var native = ((global::Android.Views.ViewGroup)Platform.GetRenderer(total).View).GetChildAt(0);
            native.PerformLongClick();
            native.PerformClick();

            var statusBar = new StatusBarManagerImplementation();
            statusBar.SetStatusBarStyle(page, StatusBarStyle.DarkText, false);
            statusBar.SetStatusBarColorOnAndroid(Color.DarkBlue);
            statusBar.SetNavigationBarColorOnAndroid(Color.Black);
            var style = Stubs.Forms.DesktopPlatform.Invoke(() => activity.Window.DecorView.SystemUiVisibility);
            Console.WriteLine($"Status bar: flags {style}, colour {activity.Window.StatusBarColor}, navigation bar {activity.Window.NavigationBarColor}, height {statusBar.GetStatusBarHeightOnAndroid()}, safe area top {new DeviceOrientationImplementation().GetSafeArea().Top}");

            var context = Application.Context;
            // The installer is keyed by the app's own package name, which is the name a lookup of
            // this app's installer uses.
            context.PackageManager.Installers[context.PackageName] = "com.android.vending";
            var device = new DeviceInfoImplementation();
            // The scale is read before the global setting is set to "0" on the next line, so the
            // printed line shows the value before and after.
            var scale = device.GetAndroidAnimatorDurationScale();
            context.ContentResolver.GlobalSettings[global::Android.Provider.Settings.Global.AnimatorDurationScale] = "0";
            context.ContentResolver.GlobalSettings["firebase.test.lab"] = "true";
            // Both initializations run before the device line reads CanShowFlagEmoji and the font
            // scale.
            DeviceInfoImplementation.InitializeCanShowFlagEmoji();
            DeviceInfoImplementation.InitializeFontScale(1.2);
            Console.WriteLine($"Device: API level {device.GetAndroidApiLevel()}, installer {device.GetAndroidInstallerPackageName()}, animation scale {scale} then {device.GetAndroidAnimatorDurationScale()} (enabled {device.AreAnimationsEnabled()}), pre-launch test {device.IsInGooglePreLaunchTests()}, flag emoji {device.CanShowFlagEmoji}, font scale {device.GetAccessibilityFontScale()}");
            var theme = new SystemThemeImplementation();
            activity.Resources.Configuration.UiMode = UiMode.NightYes;
            // The night result is kept in a variable because the mode switches back to NightNo
            // before the second call.
            var night = await theme.GetOperatingSystemTheme();
            activity.Resources.Configuration.UiMode = UiMode.NightNo;
            Console.WriteLine($"Theme: night yes {night}, night no {await theme.GetOperatingSystemTheme()}");

            // The server says 15 for tip_percent, while the defaults below say 10, so the fetched
            // value can be told apart from the default.
            FirebaseRemoteConfig.Instance.ServerValues = new Dictionary<string, string> { ["tip_percent"] = "15" };
            var remoteConfig = new FirebaseRemoteConfigImplementation();
            // 10L is boxed as a long, which is the type GetLong reads. The values are expected to
            // come from these defaults until a fetch and activate have run.
            await remoteConfig.InitAsync(new Dictionary<string, object> { ["tip_percent"] = 10L, ["currency"] = "CHF", ["round"] = true });
            Console.WriteLine($"Remote config defaults: tip % {remoteConfig.GetLong("tip_percent")}, currency {remoteConfig.GetString("currency")}, round {remoteConfig.GetBool("round")}");
            await remoteConfig.FetchAsync(0);
            await remoteConfig.ActivateFetchedAsync();
            Console.WriteLine($"Remote config after fetch and activate: tip % {remoteConfig.GetLong("tip_percent")}");
            // With no server values the next fetch is expected to fail, and the catch prints its
            // message.
            FirebaseRemoteConfig.Instance.ServerValues = null;
            try
            {
                await remoteConfig.FetchAsync(0);
            }
            catch (FirebaseRemoteConfigFetchFailedException e)
            {
                Console.WriteLine($"Fetch with the server unreachable: {e.Message}");
            }

            var image = Path.Combine(Path.GetTempPath(), "bill.png");
            var bill = new StackLayout { Padding = 10, BackgroundColor = Color.Blue, Children = { new BoxView { BackgroundColor = Color.Red, HeightRequest = 20 } } };
            // The rectangle is 100 by 50. At one pixel per unit, (2,2) lies in the 10-unit padding
            // and shows the blue background, while (20,20) lies inside the red box, which spans 10
            // to 30 vertically.
            new ViewToImageImplementation().SaveAsImage(bill, new Rectangle(0, 0, 100, 50), image);
            using (var png = SKBitmap.Decode(image))
                Console.WriteLine($"Saved {image}: {png.Width}x{png.Height}, padding {png.GetPixel(2, 2)}, box {png.GetPixel(20, 20)}");

            await Download();

            await new ShareImplementation().Show("Share", "The bill", image, new DelegateCommand(() => Console.WriteLine("Shared")), new DelegateCommand(() => Console.WriteLine("Share cancelled")));
            // The started intent is a chooser whose ExtraIntent holds the intent being shared,
            // with the image under ExtraStream.
            var sent = (Intent)activity.StartedIntent.Extras[Intent.ExtraIntent];
            Console.WriteLine($"Sharing {sent.Extras[Intent.ExtraStream]} as {sent.Type}");
            // Finishing the started activity with Ok completes the share that Show started.
            activity.FinishStartedActivity(Result.Ok);

            var haptics = new HapticFeedbackImplementation();
            // Every FeedbackType value is applied once to the same button, so the printed list has
            // one entry per value.
            foreach (var feedback in Enum.GetValues<FeedbackType>())
                haptics.PerformHapticFeedback(total, feedback);
            new SystemSoundPlayerImplementation().PlayPressClick(total);
            var view = Platform.GetRenderer(total).View;
            Console.WriteLine($"Haptics {string.Join(", ", view.HapticFeedbacks)}; sounds {string.Join(", ", view.SoundEffectsPlayed)}");
            var location = new LocationImplementation();
            Console.WriteLine($"Button at {location.GetCoordinates(total)} dp, {location.GetCoordinatesInPixels(total)} px");
            var keyboard = new SoftKeyboardImplementation();
            // The input method manager is the one registered in the application context's system
            // services, so it is the one the keyboard implementation uses.
            var inputMethod = (InputMethodManager)context.GetSystemService(Context.InputMethodService);
            keyboard.ShowKeyboard(total);
            // This is read before HideKeyboard, which is expected to clear it.
            var shown = inputMethod.KeyboardShownFor != null;
            keyboard.HideKeyboard();
            Console.WriteLine($"Keyboard shown {shown}, then hidden {inputMethod.KeyboardShownFor == null}; tracking {new TrackingManagerImplementation().GetTrackingAuthorizationStatus()}");

            var instabug = new InstabugImplementation();
            instabug.SetInvocationEvents(shake: true, screenshot: true);
            instabug.ShowBug();
            Console.WriteLine($"Instabug: invocation {string.Join(", ", BugReporting.InvocationEvents)}, reports shown {BugReporting.Shown.Count}");
        }

        /// <summary>
        /// Serves one file on this machine, downloads it, then asks for one that is not there.
        /// </summary>
        private static async Task Download()
        {
            global::Android.OS.Environment.ExternalStorageDirectory = new Java.IO.File(Path.GetTempPath());
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            var serving = Task.Run(async () =>
            {
                // Serves exactly two requests, one for each file in the loop below, so awaiting
                // this task ends once both downloads have been answered.
                for (var i = 0; i < 2; i++)
                {
                    var context = await listener.GetContextAsync();
                    // Any path but /tips.csv gets 404, yet the body is still written, so the
                    // missing file's response has a body with an error status.
                    context.Response.StatusCode = context.Request.Url.AbsolutePath == "/tips.csv" ? 200 : 404;
                    await context.Response.OutputStream.WriteAsync(System.Text.Encoding.UTF8.GetBytes("tip,15"));
                    context.Response.Close();
                }
            });
            var downloader = new DownloaderImplementation();
            foreach (var file in new[] { "tips.csv", "missing.csv" })
            {
                // A new completion source is made for each file, and TrySetResult means a second
                // event for the same download does not throw.
                var downloaded = new TaskCompletionSource<bool>();
                EventHandler<DownloadEventArgs> handler = (sender, args) => downloaded.TrySetResult(args.FileSaved);
                // The handler is attached before DownloadFile, so an event raised at once is not
                // lost. It is removed afterwards, so only one handler is attached per download.
                downloader.OnFileDownloaded += handler;
                downloader.DownloadFile($"http://127.0.0.1:{port}/{file}", "Example");
                Console.WriteLine($"Downloaded {file}: {await downloaded.Task}");
                downloader.OnFileDownloaded -= handler;
            }

            // The server is stopped only after both requests have been answered.
            await serving;
            listener.Stop();
        }
    }
}
