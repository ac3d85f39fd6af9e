/*
 * Exercises the custom Xamarin.Forms controls on the desktop platform stub. Each test builds a
 * control, passes it through Render, lays it out at a fixed size, then checks sizes, positions,
 * opacity or drawn pixels. Effects that come from animations or loading are not read at once but
 * polled with Forms.WaitFor until they appear or the wait times out. DrawSvg is shared by the SVG
 * test: it returns the drawn bitmap after checking that the picture landed inside the 40x40
 * canvas.
 */
using System.Linq;
using Helpers.Xamarin.CustomControls;
using Helpers.Xamarin.SkiaSharpToolkit;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xunit;
using static Stubs.Forms.DesktopPlatform;

namespace Helpers.Xamarin.Tests
{
    public class ControlTests
    {
        public ControlTests()
        {
            // Calling this method runs the static constructor of the test Forms class, which
            // starts the desktop platform before any control is built.
            Forms.Init();
            // The flex layout and blinking tests wait on Scale and Opacity values that animations
            // change, so animations are switched on here.
            Animation.AnimationExtensions.AnimationsEnabled = true;
        }

        [Fact]
        public void LabelAutoFitFitsTheFontBetweenMinAndMax()
        {
            // Both labels get the same text and the same font range, so only the space given in
            // Layout differs between them.
            var small = Render(new LabelAutoFit { Text = "Total 129.00" });
            small.SetValue(LabelAutoFit.MinFontSizeProperty, 8.0);
            small.SetValue(LabelAutoFit.MaxFontSizeProperty, 60.0);
            var large = Render(new LabelAutoFit { Text = "Total 129.00" });
            large.SetValue(LabelAutoFit.MinFontSizeProperty, 8.0);
            large.SetValue(LabelAutoFit.MaxFontSizeProperty, 60.0);

            small.Layout(new Rectangle(0, 0, 80, 20));
            large.Layout(new Rectangle(0, 0, 300, 100));

            Assert.InRange(small.FontSize, 8, 60);
            Assert.InRange(large.FontSize, 8, 60);
            Assert.True(large.FontSize > small.FontSize);
        }

        [Fact]
        public void AnimatedFlexLayoutWrapsItsChildren()
        {
            var layout = new AnimatedFlexLayout();
            for (var i = 0; i < 3; i++)
                layout.Children.Add(new BoxView { WidthRequest = 40, HeightRequest = 20 });

            Render(layout);
            // Three 40-wide boxes in 100 width fit two per row, so they wrap onto two 20-high
            // rows, giving a height of 40.
            Assert.Equal(40, layout.Measure(100, double.PositiveInfinity).Request.Height);
            // At 200 width all three boxes fit in one row: 3 x 40 = 120 wide and 20 high.
            Assert.Equal(new Size(120, 20), layout.Measure(200, double.PositiveInfinity).Request);
            layout.Layout(new Rectangle(0, 0, 100, 200));

            // The second box follows the first on row one at x 40. The third would reach 120 >
            // 100, so it starts row two at y 20.
            Assert.Equal(new Rectangle(40, 0, 40, 20), layout.Children[1].Bounds);
            Assert.Equal(new Rectangle(0, 20, 40, 20), layout.Children[2].Bounds);
            // Scale is polled until every child reports 1.
            Assert.True(Forms.WaitFor(() => layout.Children.All(c => c.Scale == 1)));
        }

        [Fact]
        public void BlinkingContentViewBlinksWhileIsBlinking()
        {
            var view = Render(new BlinkingContentView());
            view.Layout(new Rectangle(0, 0, 50, 50));

            view.SetValue(BlinkingContentView.IsBlinkingProperty, true);
            // Opacity falling below 0.5 shows that the blink has started fading the view.
            Assert.True(Forms.WaitFor(() => view.Opacity < 0.5));
            view.SetValue(BlinkingContentView.IsBlinkingProperty, false);

            // Clearing the flag must stop the animation named BlinkAnimation rather than leave it
            // running.
            Assert.True(Forms.WaitFor(() => !view.AnimationIsRunning("BlinkAnimation")));
        }

        private static SKBitmap DrawSvg(string resourceId, ResourceDictionary replacements)
        {
            // Resource ids are looked up in this test assembly, where the SVG files are embedded.
            SVGImage.SourceAssembly = typeof(ControlTests).Assembly;
            var image = Render(new SVGImage());
            // A 40x40 layout gives the inner canvas a size to draw into.
            image.Layout(new Rectangle(0, 0, 40, 40));
            var canvas = (SKCanvasView)image.Content;
            // The replacements are set before the resource id, so the load that the id starts
            // already uses them.
            if (replacements != null)
                image.SetValue(SVGImage.StringToReplaceProperty, replacements);
            image.SetValue(SVGImage.ResourceIdProperty, resourceId);

            // A repaint asked by an older load may come first, before the picture is loaded.
            Assert.True(Forms.WaitFor(() => canvas.Snapshot != null && SKBitmap.FromImage(canvas.Snapshot).Pixels.Any(pixel => pixel.Alpha != 0)));
            // The snapshot is read again after the wait, so the returned bitmap is one that passed
            // the check.
            var bitmap = SKBitmap.FromImage(canvas.Snapshot);
            // A 20x10 picture scaled to 40x40 fills the middle band and leaves the top clear.
            Assert.Equal(0, bitmap.GetPixel(20, 2).Alpha);
            return bitmap;
        }

        [Fact]
        public void SvgImageDrawsTheEmbeddedResourceScaledAndCentred()
        {
            // #FILL is replaced with red before drawing, so the centre pixel comes out red. The
            // .svgz resource is the compressed form and is expected to draw blue without any
            // replacements.
            Assert.Equal(SKColors.Red, DrawSvg("Helpers.Xamarin.Tests.Resources.logo.svg", new ResourceDictionary { { "#FILL", "#ff0000" } }).GetPixel(20, 20));
            Assert.Equal(SKColors.Blue, DrawSvg("Helpers.Xamarin.Tests.Resources.logo.svgz", null).GetPixel(20, 20));

            // Text outside ASCII survives the replacements: the € is not drawn as a ?.
            var euro = DrawSvg("Helpers.Xamarin.Tests.Resources.price.svg", new ResourceDictionary { { "#FILL", "#000000" } });
            // This map also turns the € into ?. If the first drawing had already lost the €, the
            // two bitmaps would match.
            var question = DrawSvg("Helpers.Xamarin.Tests.Resources.price.svg", new ResourceDictionary { { "#FILL", "#000000" }, { "€", "?" } });
            Assert.NotEqual(question.Pixels, euro.Pixels);
        }
    }
}
