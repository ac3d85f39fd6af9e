/*
 * Drives the Android device helpers (status bar, device info, theme, haptics, sounds, keyboard,
 * location, tracking and Instabug) against a fresh Application context and checks what each one
 * reads or writes on the activity, its window, its views or the SDK. Several helpers take the
 * activity through a static Activity property, so each test sets it before creating the helper.
 */
using System.Collections.Generic;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Com.Instabug.Bug;
using Com.Instabug.Library.Invocation;
using Helpers.Android.DeviceImplementations;
using Helpers.Xamarin.PlatformSpecific;
using Xamarin.Forms;
using Xunit;
using Application = Android.App.Application;
using Settings = Android.Provider.Settings;

namespace Helpers.Android.Tests
{
    public class DeviceTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with a new context and
        /// API level Q (29). This undoes the level-22 change in the status bar test.
        /// </summary>
        public DeviceTests()
        {
            Application.Context = new Application();
            Build.VERSION.SdkInt = BuildVersionCodes.Q;
        }

        [Fact]
        public void StatusBarStyleSetsTheTextColourOnlyForWhiteAndDarkTextFromApi23()
        {
            var activity = new MainActivity();
            StatusBarManagerImplementation.Activity = activity;
            var statusBar = new StatusBarManagerImplementation();
            var decor = activity.Window.DecorView;

            // Each style is read right after it is set. The window's flags carry over from one
            // call to the next, so the order of the calls matters.
            statusBar.SetStatusBarStyle(null, StatusBarStyle.DarkText, false);
            var dark = Stubs.Forms.DesktopPlatform.Invoke(() => decor.SystemUiVisibility);
            statusBar.SetStatusBarStyle(null, StatusBarStyle.Hidden, false);
            var hidden = Stubs.Forms.DesktopPlatform.Invoke(() => decor.SystemUiVisibility);
            statusBar.SetStatusBarStyle(null, StatusBarStyle.WhiteText, false);
            var white = Stubs.Forms.DesktopPlatform.Invoke(() => decor.SystemUiVisibility);
            Build.VERSION.SdkInt = (BuildVersionCodes)22;
            statusBar.SetStatusBarStyle(null, StatusBarStyle.DarkText, false);
            var old = Stubs.Forms.DesktopPlatform.Invoke(() => decor.SystemUiVisibility);

            Assert.Equal((StatusBarVisibility)SystemUiFlags.LightStatusBar, dark);
            // Hidden leaves the flags as DarkText set them.
            Assert.Equal(dark, hidden);
            Assert.Equal(StatusBarVisibility.Visible, white);
            // With API 22, DarkText no longer sets the light flag, so the flags stay as WhiteText
            // left them.
            Assert.Equal(StatusBarVisibility.Visible, old);
        }

        [Fact]
        public void BarColoursStatusBarHeightAndSafeAreaComeFromTheActivity()
        {
            var activity = new MainActivity();
            StatusBarManagerImplementation.Activity = activity;
            DeviceOrientationImplementation.Activity = activity;
            var statusBar = new StatusBarManagerImplementation();
            // With density 3 and no status_bar_height resource, the height comes out as -1 pixel
            // divided by 3.
            activity.Resources.DisplayMetrics.Density = 3;
            var missing = statusBar.GetStatusBarHeightOnAndroid();
            activity.Resources.SetDimension("status_bar_height", "dimen", "android", 72);

            statusBar.SetStatusBarColorOnAndroid(Color.Red);
            statusBar.SetNavigationBarColorOnAndroid(Color.FromRgba(0, 0, 255, 128));

            Assert.Equal(-1 / 3.0, missing, 5);
            // The 72 px dimension divided by density 3 gives 24, and the safe area uses that same
            // 24 as its top inset.
            Assert.Equal(24, statusBar.GetStatusBarHeightOnAndroid(), 5);
            Assert.Equal(new Thickness(0, 24, 0, 0), new DeviceOrientationImplementation().GetSafeArea());
            Assert.Equal("#ffff0000", activity.Window.StatusBarColor.ToString());
            // Alpha 128 is written as 0x80 ahead of the colour, giving #800000ff.
            Assert.Equal("#800000ff", activity.Window.NavigationBarColor.ToString());
        }

        [Fact]
        public void DeviceInfoReadsTheDeviceSettings()
        {
            var context = Application.Context;
            var device = new DeviceInfoImplementation();
            // Read before an installer is registered, so the expected value is null.
            var unknownInstaller = device.GetAndroidInstallerPackageName();
            context.PackageManager.Installers[context.PackageName] = "com.android.vending";
            // Read before the global setting is written, so the default scale of 1 is expected.
            var normalScale = device.GetAndroidAnimatorDurationScale();
            context.ContentResolver.GlobalSettings[Settings.Global.AnimatorDurationScale] = "0";
            context.ContentResolver.GlobalSettings["firebase.test.lab"] = "true";
            DeviceInfoImplementation.InitializeFontScale(1.3);
            // Both values are stored through static initialisers and later read back through the
            // instance.
            DeviceInfoImplementation.InitializeCanShowFlagEmoji();

            Assert.Equal(29, device.GetAndroidApiLevel());
            Assert.Null(unknownInstaller);
            Assert.Equal("com.android.vending", device.GetAndroidInstallerPackageName());
            Assert.Equal(1, normalScale);
            Assert.False(device.AreAnimationsEnabled());
            Assert.True(device.IsInGooglePreLaunchTests());
            Assert.Equal(1.3, device.GetAccessibilityFontScale());
            // The expected value is whatever the Paint in use reports for the glyph, so the test
            // does not fix it to true or false.
            Assert.Equal(new global::Android.Graphics.Paint().HasGlyph("🇨🇭"), device.CanShowFlagEmoji);
        }

        [Fact]
        public void SystemThemeFollowsTheNightMode()
        {
            var activity = new MainActivity();
            SystemThemeImplementation.Activity = activity;
            var theme = new SystemThemeImplementation();
            var themes = new List<Theme>();
            foreach (var mode in new[] { UiMode.NightYes, UiMode.NightNo, UiMode.NightUndefined })
            {
                // Each pass changes the night bits in the configuration and asks for the theme
                // again. .Result blocks until that Task finishes.
                activity.Resources.Configuration.UiMode = mode | (UiMode)1;
                themes.Add(theme.GetOperatingSystemTheme().Result);
            }

            Assert.Equal(new[] { Theme.Dark, Theme.Light, Theme.Unknown }, themes);
        }

        [Fact]
        public void HapticsSoundsLocationAndKeyboardGoToTheElementsNativeView()
        {
            var activity = new MainActivity();
            activity.Resources.DisplayMetrics.Density = 2;
            var entry = new Entry { HeightRequest = 40 };
            activity.Show(new ContentPage { Content = new StackLayout { Padding = new Thickness(10, 30, 0, 0), Children = { entry } } });
            var native = MainActivity.NativeView(entry);
            var haptics = new HapticFeedbackImplementation();
            // Five feedback types go in and only four constants come out: KeyboardPress and
            // KeyboardTap both give KeyboardTap, and CalendarDate gives nothing.
            foreach (var feedback in new[] { FeedbackType.LongPress, FeedbackType.KeyboardPress, FeedbackType.KeyboardTap, FeedbackType.CalendarDate, FeedbackType.TextHandleMove })
                haptics.PerformHapticFeedback(entry, feedback);
            var sounds = new SystemSoundPlayerImplementation();
            sounds.PlayPressClick(entry);
            // This Entry is never rendered, and a null element is passed next. Only the click on
            // the rendered entry is expected to be recorded.
            sounds.PlayPressDelete(new Entry());
            sounds.PlayPressModifier(null);
            var keyboard = new SoftKeyboardImplementation();
            var inputMethod = (InputMethodManager)Application.Context.GetSystemService(Application.InputMethodService);
            keyboard.ShowKeyboard(entry);
            var shownFor = inputMethod.KeyboardShownFor;
            // HideKeyboard uses the activity set here, so the static has to be set before the
            // call.
            SoftKeyboardImplementation.Activity = activity;
            keyboard.HideKeyboard();
            var location = new LocationImplementation();

            Assert.Equal(new[] { FeedbackConstants.LongPress, FeedbackConstants.KeyboardTap, FeedbackConstants.KeyboardTap, FeedbackConstants.TextHandleMove }, native.HapticFeedbacks);
            Assert.Equal(new[] { SoundEffects.Click }, native.SoundEffectsPlayed);
            Assert.Same(native, shownFor);
            Assert.Null(inputMethod.KeyboardShownFor);
            Assert.Equal(new System.Drawing.PointF(10, 30), location.GetCoordinates(entry));
            // The entry sits inside padding (10, 30), which is the position in units. Density 2
            // doubles it to (20, 60) pixels.
            Assert.Equal(new System.Drawing.PointF(20, 60), location.GetCoordinatesInPixels(entry));
            // An element with no native view reports negative infinity on both axes.
            Assert.Equal(new System.Drawing.PointF(float.NegativeInfinity, float.NegativeInfinity), location.GetCoordinates(new Entry()));
            Assert.Equal(TrackingStatus.Authorized, new TrackingManagerImplementation().GetTrackingAuthorizationStatus());
        }

        [Fact]
        public void InstabugCallsReachTheSdk()
        {
            var instabug = new InstabugImplementation();

            // Three events are asked for, but only Shake and TwoFingerSwipeLeft are expected in
            // the result.
            instabug.SetInvocationEvents(shake: true, twoFingersSwipeLeft: true, rightEdgePan: true);
            var chosen = BugReporting.InvocationEvents;
            instabug.SetInvocationEvents();
            var none = BugReporting.InvocationEvents;
            instabug.SetBugReportingState(true);
            // The list is cleared here so that only the two show calls below are recorded.
            BugReporting.Shown.Clear();
            instabug.ShowBug();
            instabug.ShowQuestion();
            instabug.SetRepliesState(false);

            Assert.Equal(new[] { InstabugInvocationEvent.Shake, InstabugInvocationEvent.TwoFingerSwipeLeft }, chosen);
            Assert.Equal(new[] { InstabugInvocationEvent.None }, none);
            Assert.Equal(new[] { InstabugInvocationEvent.Shake, InstabugInvocationEvent.FloatingButton }, BugReporting.InvocationEvents);
            Assert.Equal(new[] { 0, 2 }, BugReporting.Shown.ConvertAll(shown => shown.ReportType));
            Assert.Equal(new[] { 4 }, BugReporting.Shown[0].Options);
            Assert.Equal(Com.Instabug.Library.Feature.State.Disabled, Com.Instabug.Library.Core.InstabugCore.RepliesState);
        }
    }
}
