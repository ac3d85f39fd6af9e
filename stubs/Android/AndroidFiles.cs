// Stand-in for Mono.Android's files, content Uris, external storage and AndroidX's FileProvider
// (no Android SDK here): the external storage folder is state that the caller sets.
namespace Java.IO
{
    public class File
    {
        public File(string path)
        {
            AbsolutePath = System.IO.Path.GetFullPath(path);
        }

        public string AbsolutePath { get; }

        public string Name => System.IO.Path.GetFileName(AbsolutePath);
    }
}

namespace Android.OS
{
    public static class Environment
    {
        public static Java.IO.File ExternalStorageDirectory { get; set; } = new Java.IO.File(System.IO.Path.GetTempPath());
    }
}

namespace Android.Net
{
    public class Uri
    {
        private readonly string _text;

        private Uri(string text)
        {
            _text = text;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public override string ToString() => _text;
    }
}

namespace AndroidX.Core.Content
{
    public static class FileProvider
    {
        /// <summary>
        /// A content Uri of the authority with the file's path, as a provider that shares the
        /// whole file system would give it.
        /// </summary>
        public static Android.Net.Uri GetUriForFile(Android.Content.Context context, string authority, Java.IO.File file)
        {
            return Android.Net.Uri.Parse($"content://{authority}/root{System.Uri.EscapeUriString(file.AbsolutePath)}");
        }
    }
}
