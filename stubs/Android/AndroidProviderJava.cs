// Stand-in for Mono.Android's Settings.Global, Java.Lang exceptions and boxed values (no Android SDK here):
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
                // A value that is not a number throws FormatException in this stub, unlike
                // Android, which gives def.
                return value == null ? def : float.Parse(value, CultureInfo.InvariantCulture);
            }
        }
    }
}

namespace Java.Lang
{
    using System.Globalization;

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

    /// <summary>
    /// A boxed Java value; ToString gives its text as Java writes it.
    /// </summary>
    public class Object
    {
        private readonly string _text;

        protected Object(string text)
        {
            _text = text;
        }

        public override string ToString() => _text;
    }

    public sealed class String : Object
    {
        public String(char[] value) : base(new string(value))
        {
        }
    }

    public sealed class Boolean : Object
    {
        public Boolean(bool value) : base(value ? "true" : "false")
        {
        }
    }

    public sealed class Long : Object
    {
        public Long(long value) : base(value.ToString(CultureInfo.InvariantCulture))
        {
        }
    }

    public sealed class Integer : Object
    {
        public Integer(int value) : base(value.ToString(CultureInfo.InvariantCulture))
        {
        }
    }
}
