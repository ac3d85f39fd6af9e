// Stand-in for Mono.Android's Settings.Global and Java.Lang exceptions (no Android SDK here):
// Settings.Global reads the values that the caller put into the ContentResolver.
using System.Globalization;
using Android.Content;

namespace Android.Provider
{
    public static class Settings
    {
        public static class Global
        {
            public const string AnimatorDurationScale = "animator_duration_scale";

            public static string GetString(ContentResolver resolver, string name)
            {
                return resolver.GlobalSettings.TryGetValue(name, out var value) ? value : null;
            }

            public static float GetFloat(ContentResolver resolver, string name, float def)
            {
                var value = GetString(resolver, name);
                return value == null ? def : float.Parse(value, CultureInfo.InvariantCulture);
            }
        }
    }
}

namespace Java.Lang
{
    public class Exception : System.Exception
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }
    }

    public class NoSuchMethodError : System.Exception
    {
    }
}
