// Stand-in for a Xamarin.Forms platform (no platform runs here): a small desktop platform with a
// dispatcher thread as the main thread, a ticker for animations, named font sizes scaled by
// FontScale, text measured with SkiaSharp, and the system resources that Application asks for.
// Init() is called the way an app calls Forms.Init.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SkiaSharp;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Stubs.Forms
{
    public class DesktopPlatform : IPlatformServices, ISystemResourcesProvider
    {
        private static readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();
        private static Thread _mainThread;

        /// <summary>
        /// The user's font scale, as the device's accessibility setting would give it.
        /// </summary>
        public static double FontScale { get; set; } = 1;

        /// <summary>
        /// The platform that Device.RuntimePlatform names; the Android stand-in sets Android.
        /// </summary>
        public static string Platform { get; set; } = "Desktop";

        public static void Init()
        {
            if (_mainThread != null)
                return;
            _mainThread = new Thread(() =>
            {
                foreach (var action in Queue.GetConsumingEnumerable())
                {
                    try { action(); }
                    catch (Exception e) { Console.Error.WriteLine(e); }
                }
            }) { IsBackground = true, Name = "Forms main thread" };
            _mainThread.Start();
            var platform = new DesktopPlatform();
            Device.PlatformServices = platform;
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(platform);
        }

        /// <summary>
        /// Gives the element and its children a native side, as a renderer does when a page shows
        /// them; only then do they measure and lay out their children.
        /// </summary>
        public static T Render<T>(T element) where T : Element
        {
            if (element is VisualElement visual)
                visual.IsPlatformEnabled = true;
            foreach (var child in element.LogicalChildren)
                Render(child);
            return element;
        }

        /// <summary>
        /// Runs the action on the main thread and waits for it.
        /// </summary>
        public static T Invoke<T>(Func<T> func)
        {
            if (Thread.CurrentThread == _mainThread)
                return func();
            var done = new TaskCompletionSource<T>();
            Queue.Add(() =>
            {
                try { done.SetResult(func()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        public bool IsInvokeRequired => Thread.CurrentThread != _mainThread;

        public string RuntimePlatform => Platform;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => Queue.Add(action);

        public Ticker CreateTicker() => new DesktopTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            double points;
            switch (size)
            {
                case NamedSize.Micro: points = 10; break;
                case NamedSize.Small: case NamedSize.Caption: points = 12; break;
                case NamedSize.Medium: points = 17; break;
                case NamedSize.Large: points = 22; break;
                case NamedSize.Subtitle: points = 20; break;
                case NamedSize.Title: points = 24; break;
                case NamedSize.Header: points = 46; break;
                default: points = 14; break;
            }
            return points * FontScale;
        }

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void OpenUriAction(Uri uri) => throw new NotSupportedException();

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => BeginInvokeOnMainThread(() =>
            {
                if (!callback())
                    timer.Dispose();
            }), null, interval, interval);
        }

        public void QuitApplication()
        {
        }

        /// <summary>
        /// A label's text is measured with SkiaSharp's default font at the label's size and wrapped
        /// into as many lines as the width constraint needs; other views ask for their requests.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            if (view is Label label)
            {
                using (var font = new SKFont(SKTypeface.Default, (float)label.FontSize))
                {
                    var text = label.FormattedText?.ToString() ?? label.Text ?? string.Empty;
                    double width = font.MeasureText(text);
                    var lines = 1.0;
                    if (width > widthConstraint)
                    {
                        lines = Math.Ceiling(width / widthConstraint);
                        width = widthConstraint;
                    }
                    return new SizeRequest(new Size(width, lines * font.Spacing));
                }
            }
            return new SizeRequest(new Size(Math.Max(0, view.WidthRequest), Math.Max(0, view.HeightRequest)));
        }

        public IResourceDictionary GetSystemResources() => new ResourceDictionary();

        private class DesktopTicker : Ticker
        {
            private Timer _timer;

            protected override void EnableTimer()
            {
                _timer = new Timer(_ => Queue.Add(() => SendSignals()), null, 0, 16);
            }

            protected override void DisableTimer()
            {
                _timer?.Dispose();
                _timer = null;
            }
        }
    }
}
