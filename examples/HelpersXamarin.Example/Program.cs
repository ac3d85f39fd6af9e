/*
 * Exercises the Helpers.Xamarin animations, controls, behaviours, converters and translation on a
 * desktop Forms platform, printing each result. DesktopPlatform.Init must run first. Views are
 * rendered and given bounds with Layout before they are animated or measured. Where a result
 * appears only on a later frame or load, the program waits or polls before reading it.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Helpers.Xamarin.Animation;
using Helpers.Xamarin.Behavious;
using Helpers.Xamarin.Converters;
using Helpers.Xamarin.CustomControls;
using Helpers.Xamarin.i18n;
using Helpers.Xamarin.SkiaSharpToolkit;
using Helpers.Xamarin.Toolkit;
using Helpers.Xamarin.Utilities;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Stubs.Forms;
using Xamarin.Forms;
using AnimationExtensions = Helpers.Xamarin.Animation.AnimationExtensions;

namespace HelpersXamarin.Example
{
    /// <summary>
    /// The type whose resources TranslateExtension reads.
    /// </summary>
    public class Strings
    {
    }

    public static class Program
    {
        public static async Task Main()
        {
            DesktopPlatform.Init();

            var box = DesktopPlatform.Render(new BoxView());
            // Bounds are given before animating, so the view has a size to work on.
            box.Layout(new Rectangle(0, 0, 50, 50));
            await box.ChangeBackgroundColorTo(Color.Red, 100);
            await box.TranslateToEx(10, 20, 100);
            await box.ScaleToEx(2, 100);
            await box.FadeToEx(0.5, 100);
            Console.WriteLine($"Animated: colour {box.BackgroundColor}, position {box.TranslationX},{box.TranslationY}, scale {box.Scale}, opacity {box.Opacity}");
            // The flag is static and global, so it is set back to true after the check. Otherwise
            // every later animation would jump straight to its end.
            AnimationExtensions.AnimationsEnabled = false;
            await box.ScaleToEx(1);
            Console.WriteLine($"Animations off: scale set at once to {box.Scale}");
            AnimationExtensions.AnimationsEnabled = true;

            var helper = new VisualElementAnimationHelper();
            // Started records the start translation that the Running step and the printed offset
            // are measured from.
            helper.PanGesturePull(box, new PanUpdatedEventArgs(GestureStatus.Started, 1));
            // A pan of 100 with resistance 0.5 is applied without returning, so the printed offset
            // shows how the resistance scales the pan.
            helper.PanGesturePull(box, new PanUpdatedEventArgs(GestureStatus.Running, 1, 100, 0), 0.5, returnToStartPosition: false);
            Console.WriteLine($"Pan of 100 with resistance 0.5 moves the view by {box.TranslationX - helper.StartTranslationX}");
            helper.AnimationTap(box, EventArgs.Empty);
            // The wait is short so the scale is sampled while the pulse is still running.
            await Task.Delay(100);
            Console.WriteLine($"Tap pulse: scale {box.Scale:0.###} during the pulse");

            // Both labels get font sizes between 8 and 60. The 80x20 box is expected to give a
            // smaller size than the 300x100 box.
            foreach (var size in new[] { new Size(80, 20), new Size(300, 100) })
            {
                var label = DesktopPlatform.Render(new LabelAutoFit { Text = "Total 129.00" });
                label.SetValue(LabelAutoFit.MinFontSizeProperty, 8.0);
                label.SetValue(LabelAutoFit.MaxFontSizeProperty, 60.0);
                label.Layout(new Rectangle(Point.Zero, size));
                Console.WriteLine($"LabelAutoFit {size.Width}x{size.Height}: font size {label.FontSize}");
            }

            var flex = new AnimatedFlexLayout();
            for (var i = 0; i < 3; i++)
                flex.Children.Add(new BoxView { WidthRequest = 40, HeightRequest = 20 });
            DesktopPlatform.Render(flex).Layout(new Rectangle(0, 0, 100, 200));
            Console.WriteLine($"AnimatedFlexLayout 100 wide: third child at {flex.Children[2].Bounds}");

            var blinking = DesktopPlatform.Render(new BlinkingContentView());
            blinking.Layout(new Rectangle(0, 0, 50, 50));
            blinking.SetValue(BlinkingContentView.IsBlinkingProperty, true);
            // The wait lets the blinking run long enough for the opacity to be sampled mid-blink,
            // and blinking is turned off afterwards.
            await Task.Delay(400);
            Console.WriteLine($"BlinkingContentView: opacity {blinking.Opacity:0.##} while blinking");
            blinking.SetValue(BlinkingContentView.IsBlinkingProperty, false);

            // The static source assembly is this program, so resource ids are this assembly's
            // names, prefixed with its namespace and Resources folder.
            SVGImage.SourceAssembly = typeof(Program).Assembly;
            foreach (var (id, fill) in new[] { ("logo.svg", "#ff0000"), ("logo.svgz", null) })
            {
                var image = DesktopPlatform.Render(new SVGImage());
                image.Layout(new Rectangle(0, 0, 40, 40));
                // Only the first image replaces "#FILL", with red, so the two centre pixels show
                // the replaced and the plain picture.
                if (fill != null)
                    image.SetValue(SVGImage.StringToReplaceProperty, new ResourceDictionary { { "#FILL", fill } });
                image.SetValue(SVGImage.ResourceIdProperty, "HelpersXamarin.Example.Resources." + id);
                var canvas = (SKCanvasView)image.Content;
                // A repaint asked by the first of the two loads may come before the picture.
                while (canvas.Snapshot == null || SKBitmap.FromImage(canvas.Snapshot).GetPixel(20, 20).Alpha == 0)
                    await Task.Delay(10);
                using (var bitmap = SKBitmap.FromImage(canvas.Snapshot))
                    Console.WriteLine($"SVGImage {id}: centre pixel {bitmap.GetPixel(20, 20)}, top pixel {bitmap.GetPixel(20, 2)}");
            }

            var first = new RadioBehavior { IsDefault = true };
            var second = new RadioBehavior();
            foreach (var radio in new[] { first, second })
            {
                radio.SetValue(RadioBehavior.GroupNameProperty, "tip");
                new ContentView().Behaviors.Add(radio);
            }
            // CheckDefault checks the first behaviour, which is marked IsDefault. Checking the
            // second afterwards shows whether the group clears the first.
            RadioBehavior.CheckDefault("tip");
            second.IsChecked = true;
            Console.WriteLine($"RadioBehavior: first {first.IsChecked}, second {second.IsChecked}");
            // The group is unchecked and then restored, so the printed check shows that the last
            // checked behaviour, the second, comes back.
            RadioBehavior.UnCheckAllTemporary("tip");
            RadioBehavior.CheckLastChecked("tip");
            Console.WriteLine($"RadioBehavior after restoring: checked is second: {RadioBehavior.GetChecked("tip") == second}");

            Console.WriteLine($"ValueTimesPlusParameter 10 with \"2,5\": {new ValueTimesPlusParameterConverter().Convert(10, typeof(double), "2,5", CultureInfo.InvariantCulture)}");
            Console.WriteLine($"ZeroToBool 0: {new ZeroToBoolConverter().Convert(0, typeof(bool), null, CultureInfo.InvariantCulture)}");
            var colorReference = new ColorReference();
            colorReference.PropertyChanged += (s, e) => Console.WriteLine($"ColorReference raised {e.PropertyName}");
            colorReference.Color = Color.Green;

            // Init with Strings must come before ProvideValue, and the culture is switched to
            // de-DE before the lookup.
            TranslateExtension.Init(typeof(Strings));
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            Console.WriteLine($"Translate 'Total' in de-DE: {new TranslateExtension { Text = "Total" }.ProvideValue(null)}");
            DesktopPlatform.FontScale = 1.25;
            Console.WriteLine($"Font scale: {new Accessibility().GetFontScaleFactor()}");
        }
    }
}
