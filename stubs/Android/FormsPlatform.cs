// Stand-in for the Xamarin.Forms Android platform (no Android SDK here): Forms.Init starts the
// desktop Forms platform from stubs/Common and registers exported effects; each rendered element
// gets a renderer whose native view attaches the element's effects, lays out its children, draws
// the element's background over its own laid-out size and its children, and reports the element's
// place on screen in pixels.
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using AView = Android.Views.View;
using ViewGroup = Android.Views.ViewGroup;

namespace Xamarin.Forms.Platform.Android
{
    public static class Forms
    {
        private static bool _initialized;

        public static void Init(Context activity, Bundle bundle)
        {
            if (_initialized)
                return;
            Stubs.Forms.DesktopPlatform.Platform = Device.Android;
            Stubs.Forms.DesktopPlatform.Init();
            // The activity and bundle are ignored, and no attribute types are passed, so no
            // exported renderers, cells, image source handlers or fonts are registered as the real
            // Init does.
            Registrar.RegisterAll(System.Array.Empty<System.Type>());
            _initialized = true;
        }
    }

    public class FormsAppCompatActivity : Activity
    {
        /// <summary>
        /// Renders the application's main page over the whole screen.
        /// </summary>
        protected void LoadApplication(Application application)
        {
            var page = application.MainPage;
            var metrics = Resources.DisplayMetrics;
            Platform.CreateRendererWithContext(page, this);
            page.Layout(new Rectangle(0, 0, metrics.WidthPixels / metrics.Density, metrics.HeightPixels / metrics.Density));
        }
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color color)
        {
            return new global::Android.Graphics.Color((int)(color.R * 255), (int)(color.G * 255), (int)(color.B * 255), (int)(color.A * 255));
        }
    }

    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }

        VisualElementTracker Tracker { get; }

        AView View { get; }
    }

    public class VisualElementTracker
    {
        private readonly IVisualElementRenderer _renderer;

        public VisualElementTracker(IVisualElementRenderer renderer)
        {
            _renderer = renderer;
        }

        /// <summary>
        /// Places the native view where the element stands in its parent, in pixels.
        /// </summary>
        public void UpdateLayout()
        {
            var bounds = _renderer.Element.Bounds;
            var density = _renderer.View.Context.Resources.DisplayMetrics.Density;
            _renderer.View.Layout((int)(bounds.Left * density), (int)(bounds.Top * density), (int)(bounds.Right * density), (int)(bounds.Bottom * density));
        }
    }

    public abstract class PlatformEffect : PlatformEffect<ViewGroup, AView>
    {
    }

    public static class Platform
    {
        public static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), null);

        public static IVisualElementRenderer GetRenderer(VisualElement element)
        {
            return (IVisualElementRenderer)element.GetValue(RendererProperty);
        }

        /// <summary>
        /// Creates renderers for the element and everything below it, and for what is added later.
        /// </summary>
        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, Context context)
        {
            return new Renderer(element, context);
        }

        private sealed class Renderer : ViewGroup, IVisualElementRenderer, IEffectControlProvider
        {
            public Renderer(VisualElement element, Context context) : base(context)
            {
                Element = element;
                Tracker = new VisualElementTracker(this);
                // Views that are not layouts get a native control inside the container.
                if (!(element is Layout))
                {
                    Control = new AView(context);
                    AddView(Control);
                }

                element.SetValue(RendererProperty, this);
                element.IsPlatformEnabled = true;
                foreach (var child in ((IElementController)element).LogicalChildren.OfType<VisualElement>())
                {
                    new Renderer(child, context);
                }

                element.ChildAdded += (sender, args) =>
                {
                    if (args.Element is VisualElement child)
                    {
                        new Renderer(child, context);
                    }
                };
                element.EffectControlProvider = this;
            }

            public VisualElement Element { get; }

            public VisualElementTracker Tracker { get; }

            public AView View => this;

            public AView Control { get; }

            public void RegisterEffect(Effect effect)
            {
                if (effect is PlatformEffect platformEffect)
                {
                    platformEffect.SetContainer(this);
                    platformEffect.SetControl(Control);
                }
            }

            protected override void OnLayout(bool changed, int l, int t, int r, int b)
            {
                foreach (var child in ((IElementController)Element).LogicalChildren.OfType<VisualElement>())
                {
                    GetRenderer(child).Tracker.UpdateLayout();
                }
            }

            public override void Draw(global::Android.Graphics.Canvas canvas)
            {
                var density = Context.Resources.DisplayMetrics.Density;
                if (Element.BackgroundColor != Color.Default)
                {
                    var color = Element.BackgroundColor.ToAndroid();
                    using (var paint = new SkiaSharp.SKPaint { Color = new SkiaSharp.SKColor(color.R, color.G, color.B, color.A) })
                    {
                        canvas.Surface.DrawRect(0, 0, Width, Height, paint);
                    }
                }

                foreach (var child in ((IElementController)Element).LogicalChildren.OfType<VisualElement>().Where(c => c.IsVisible))
                {
                    canvas.Surface.Save();
                    canvas.Surface.Translate((float)(child.X * density), (float)(child.Y * density));
                    GetRenderer(child).View.Draw(canvas);
                    canvas.Surface.Restore();
                }
            }

            public override void GetLocationOnScreen(int[] location)
            {
                var density = Context.Resources.DisplayMetrics.Density;
                double x = 0, y = 0;
                // Offsets are summed through the Forms parents only, so the point is measured from
                // the page's top left; Android also adds where the window itself sits on screen.
                for (var element = Element; element != null; element = element.Parent as VisualElement)
                {
                    x += element.X + element.TranslationX;
                    y += element.Y + element.TranslationY;
                }

                location[0] = (int)(x * density);
                location[1] = (int)(y * density);
            }
        }
    }
}
