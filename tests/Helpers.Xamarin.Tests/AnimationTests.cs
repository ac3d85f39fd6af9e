/*
 * Runs the animation extensions and VisualElementAnimationHelper on views that are rendered
 * through DesktopPlatform, and checks the end values, timing and gesture behaviour. Forms.WaitFor
 * polls until an animation has reached its state.
 */
using System.Threading.Tasks;
using Helpers.Xamarin.Animation;
using Xamarin.Forms;
using AnimationExtensions = Helpers.Xamarin.Animation.AnimationExtensions;
using Xunit;

namespace Helpers.Xamarin.Tests
{
    public class AnimationTests
    {
        public AnimationTests()
        {
            Forms.Init();
            // The enabled flag is static and one test turns it off, so every test turns it back on
            // here.
            AnimationExtensions.AnimationsEnabled = true;
        }

        private static BoxView LaidOutView()
        {
            // The view is rendered and laid out at 50×50 before the animations run.
            var view = Stubs.Forms.DesktopPlatform.Render(new BoxView());
            view.Layout(new Rectangle(0, 0, 50, 50));
            return view;
        }

        [Fact]
        public async Task AnimationsReachTheirEndValues()
        {
            var view = LaidOutView();

            // Every extension is expected to return false once it has run to its end value.
            Assert.False(await view.ChangeBackgroundColorTo(Color.Red, 50));
            Assert.False(await view.TranslateToEx(10, 20, 50));
            Assert.False(await view.ScaleToEx(2, 50));
            Assert.False(await view.FadeToEx(0.5, 50));
            Assert.False(await view.RotateToEx(90, 50));
            double value = 0;
            Assert.False(await view.AnimateDoublePropertyTo(v => value = v, 0, 7, 50));

            Assert.Equal(Color.Red, view.BackgroundColor);
            Assert.Equal((10.0, 20.0), (view.TranslationX, view.TranslationY));
            Assert.Equal((2.0, 0.5, 90.0, 7.0), (view.Scale, view.Opacity, view.Rotation, value));
        }

        [Fact]
        public async Task DisabledAnimationsJumpToTheEnd()
        {
            var view = LaidOutView();
            AnimationExtensions.AnimationsEnabled = false;

            // With animations off, the 5000 ms durations are skipped and the end values are set at
            // once.
            Assert.False(await view.ChangeBackgroundColorTo(Color.Blue, 5000));
            Assert.False(await view.ScaleToEx(3, 5000));

            Assert.Equal(Color.Blue, view.BackgroundColor);
            Assert.Equal(3, view.Scale);
        }

        [Fact]
        public async Task UnsizedViewIsSetAfterTheDelay()
        {
            // This view is never rendered or laid out. The value is still set, but only after
            // roughly the duration, and 190 ms leaves room for timer slack.
            var view = new BoxView();
            var started = System.DateTime.UtcNow;

            Assert.False(await view.FadeToEx(0.2, 200));

            Assert.Equal(0.2, view.Opacity);
            Assert.True((System.DateTime.UtcNow - started).TotalMilliseconds >= 190);
        }

        [Fact]
        public void PanPullMovesWithResistanceAndTapPulses()
        {
            var view = LaidOutView();
            var helper = new VisualElementAnimationHelper();

            helper.PanGesturePull(view, new PanUpdatedEventArgs(GestureStatus.Started, 1));
            // A total pan of (100, -16) with these four factors is expected to move the view to
            // (10, -4).
            helper.PanGesturePull(view, new PanUpdatedEventArgs(GestureStatus.Running, 1, 100, -16), 0.5, 0.7, 0.7, 0.5);
            Assert.Equal(10, view.TranslationX, 6);
            Assert.Equal(-4, view.TranslationY, 6);

            helper.PanGesturePull(view, new PanUpdatedEventArgs(GestureStatus.Completed, 1));
            // Completing the pan animates the view back to its origin.
            Assert.True(Forms.WaitFor(() => view.TranslationX == 0 && view.TranslationY == 0));

            // On Android each event's pan is added up raw, then resisted once.
            Stubs.Forms.DesktopPlatform.Platform = Device.Android;
            helper.PanGesturePull(view, new PanUpdatedEventArgs(GestureStatus.Started, 1));
            helper.PanGesturePull(view, new PanUpdatedEventArgs(GestureStatus.Running, 1, 64, 0), 0.5);
            helper.PanGesturePull(view, new PanUpdatedEventArgs(GestureStatus.Running, 1, 36, 0), 0.5);
            // The platform is reset before the assert so that later tests run as Desktop again.
            Stubs.Forms.DesktopPlatform.Platform = "Desktop";
            Assert.Equal(10, view.TranslationX, 6);

            helper.AnimationTap(view, System.EventArgs.Empty);
            // A tap first shrinks the view and then brings its scale back to exactly 1.
            Assert.True(Forms.WaitFor(() => view.Scale < 1));
            Assert.True(Forms.WaitFor(() => view.Scale == 1));
        }

        [Fact]
        public void BlinkDimsTheViewUntilStopped()
        {
            var view = LaidOutView();
            var blinking = true;

            // The blink keeps running while the callback returns true, and it dims down toward
            // 0.2.
            view.BlinkAnimation(() => blinking, 0.2, 200);

            Assert.True(Forms.WaitFor(() => view.Opacity < 0.5));
            blinking = false;
            // Clearing the flag alone is not relied on. The named animation is also aborted, and
            // the test waits until it reports that it has stopped.
            view.AbortAnimation(nameof(AnimationExtensions.BlinkAnimation));
            Assert.True(Forms.WaitFor(() => !view.AnimationIsRunning(nameof(AnimationExtensions.BlinkAnimation))));
        }
    }
}
