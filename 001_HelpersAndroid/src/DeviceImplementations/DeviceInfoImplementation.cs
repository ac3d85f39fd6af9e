/*
 * Answers device questions for shared code from Android system settings, package data and two
 * static values. The flag-emoji and font-scale values sit in static fields with fixed defaults
 * (true and 1.0) until InitializeCanShowFlagEmoji and InitializeFontScale overwrite them, so
 * callers read the defaults until those run. The other methods query the platform on every call.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Helpers.Tests;
using Helpers.Xamarin.PlatformSpecific;

namespace Helpers.Android.DeviceImplementations
{
    public class DeviceInfoImplementation : IDeviceInfo
    {
        private static bool _canShowFlagEmoji = true;
        private static double _fontScale = 1.0;

        public int GetAndroidApiLevel()
        {
            return (int)global::Android.OS.Build.VERSION.SdkInt;
        }

        public string GetAndroidInstallerPackageName()
        {
            // A Java exception is logged and reported to App Center, and the method then returns
            // the literal "error" in place of a package name. A null result from the package
            // manager is passed through unchanged.
            try
            {
                Context context = global::Android.App.Application.Context;
                return context.PackageManager?.GetInstallerPackageName(context.PackageName ?? "");
            }
            catch (Java.Lang.Exception ex)
            {
                LogStream.WriteLine($"[EXCEPTION] {ex}", false);
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }

            return "error";
        }

        public double GetAndroidAnimatorDurationScale()
        {
            // If the setting is absent, the default of 1 is returned, so animations count as
            // enabled.
            return global::Android.Provider.Settings.Global.GetFloat(global::Android.App.Application.Context.ContentResolver,
                global::Android.Provider.Settings.Global.AnimatorDurationScale, 1);
        }

        public bool AreAnimationsEnabled()
        {
            // A scale of exactly 0 means the user turned animations off, and any positive scale
            // counts as on.
            return GetAndroidAnimatorDurationScale() > 0;
        }

        public bool IsInGooglePreLaunchTests()
        {
            string isInPreLaunchTest =
                global::Android.Provider.Settings.Global.GetString(global::Android.App.Application.Context.ContentResolver, "firebase.test.lab");

            LogStream.WriteLine($"[IsInGooglePreLaunchTests] _{isInPreLaunchTest}_");
            // Only the exact string "true" matches, and "true".Equals(null) is false, so a missing
            // setting gives false.
            if ("true".Equals(isInPreLaunchTest))
            {
                return true;
            }

            return false;
        }

        public bool CanShowFlagEmoji
        {
            get
            {
                return _canShowFlagEmoji;
            }
        }

        public double GetAccessibilityFontScale()
        {
            return _fontScale;
        }

        public static void InitializeCanShowFlagEmoji()
        {
            var paint = new Paint();

            var flag = "🇨🇭";
            try
            {
                // HasGlyph reports whether the default typeface can draw the flag as a single
                // glyph.
                _canShowFlagEmoji = paint.HasGlyph(flag);
            }
            catch (Java.Lang.NoSuchMethodError)
            {
                // When HasGlyph is missing, widths are compared instead: with a penguin width of
                // 40 the flag must measure under 50 to count as renderable.
                var widthOfFlags = paint.MeasureText(flag);
                var widthOfPenguins = paint.MeasureText("🐧");
                _canShowFlagEmoji = widthOfFlags < widthOfPenguins * 1.25;
            }
            catch (Java.Lang.Exception e)
            {
                _canShowFlagEmoji = false;
                LogStream.WriteLine($"InitializeCanShowFlagEmoji: {e}");
            }
        }

        public static void InitializeFontScale(double fontScale)
        {
            _fontScale = fontScale;
        }
    }
}
