// Stand-in for the core of Mono.Android (no Android SDK here): application, activity, intent,
// resources and build version as state that a caller sets, not fixed answers.
using System;
using System.Collections.Generic;

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        Froyo = 8,
        M = 23,
        Q = 29
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Settable here with Q as the default. On Android, SdkInt is read-only and reports the
            /// device's API level.
            /// </summary>
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.Q;
        }
    }

    public class Bundle
    {
    }
}

namespace Android.Content.Res
{
    [Flags]
    public enum UiMode
    {
        NightUndefined = 0,
        NightNo = 16,
        NightYes = 32,
        NightMask = 48
    }

    public class Configuration
    {
        public UiMode UiMode { get; set; }
    }

    /// <summary>
    /// Named dimensions are registered by the caller; an identifier is their place plus one, and 0
    /// means missing, as on Android.
    /// </summary>
    public class Resources
    {
        private readonly List<(string Name, string Type, string Package, int Pixels)> _dimensions = new List<(string, string, string, int)>();

        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

        public Configuration Configuration { get; } = new Configuration();

        public void SetDimension(string name, string type, string package, int pixels)
        {
            _dimensions.Add((name, type, package, pixels));
        }

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            return _dimensions.FindIndex(d => d.Name == name && d.Type == defType && d.Package == defPackage) + 1;
        }

        public int GetDimensionPixelSize(int id)
        {
            // An unknown name gives identifier 0, which throws ArgumentOutOfRangeException here,
            // whereas Android throws Resources.NotFoundException. The stored value is returned as
            // pixels with no unit conversion.
            return _dimensions[id - 1].Pixels;
        }
    }
}

namespace Android.Util
{
    public class DisplayMetrics
    {
        /// <summary>
        /// Density 1 and 1080x1920 pixels are fixed, settable defaults here. On Android, these come
        /// from the device.
        /// </summary>
        public float Density { get; set; } = 1;

        public int WidthPixels { get; set; } = 1080;

        public int HeightPixels { get; set; } = 1920;
    }
}

namespace Android.Content
{
    public enum ActivityFlags
    {
        ClearTop = 67108864
    }

    public class Intent
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        public Intent(string action)
        {
            Action = action;
        }

        public string Action { get; }

        public string Type { get; private set; }

        public ActivityFlags Flags { get; private set; }

        public Dictionary<string, object> Extras { get; } = new Dictionary<string, object>();

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent PutExtra(string name, object value)
        {
            Extras[name] = value;
            return this;
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            return new Intent(ActionChooser).PutExtra(ExtraIntent, target).PutExtra(ExtraTitle, title);
        }

        public override string ToString() => $"Intent {{ act={Action} typ={Type} }}";
    }

    public class Context
    {
        public const string InputMethodService = "input_method";

        public string PackageName { get; set; } = "com.example.app";

        public virtual Context ApplicationContext => Android.App.Application.Context;

        public Android.Content.Res.Resources Resources { get; set; } = new Android.Content.Res.Resources();

        public ContentResolver ContentResolver { get; } = new ContentResolver();

        public Android.Content.PM.PackageManager PackageManager { get; } = new Android.Content.PM.PackageManager();

        public Dictionary<string, object> SystemServices { get; } = new Dictionary<string, object>();

        public object GetSystemService(string name)
        {
            return SystemServices.TryGetValue(name, out var service) ? service : null;
        }
    }

    /// <summary>
    /// Holds the Settings.Global values of the device.
    /// </summary>
    public class ContentResolver
    {
        public Dictionary<string, string> GlobalSettings { get; } = new Dictionary<string, string>();
    }
}

namespace Android.Content.PM
{
    public class PackageManager
    {
        public Dictionary<string, string> Installers { get; } = new Dictionary<string, string>();

        public string GetInstallerPackageName(string packageName)
        {
            return Installers.TryGetValue(packageName, out var installer) ? installer : null;
        }
    }
}

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    public class Application : Android.Content.Context
    {
        public Application()
        {
            SystemServices[InputMethodService] = new Android.Views.InputMethods.InputMethodManager();
        }

        /// <summary>
        /// Settable here and created with an input method service already registered. In
        /// Xamarin.Android, Application.Context is read-only.
        /// </summary>
        public static Android.Content.Context Context { get; set; } = new Application();

        public override Android.Content.Context ApplicationContext => this;
    }
}
