/*
 * Renders Forms pages in MainActivity and checks, through the native views, how LongPressedEffect
 * and the activity's result event behave on Android. The first two tests attach the effect, show
 * the page and then fire long clicks and clicks on the native view the renderer produced. The last
 * test starts an activity for a result and finishes it by hand.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Helpers.Xamarin.Effects;
using Xamarin.Forms;
using Xunit;

namespace Helpers.Android.Tests
{
    public class ActivityAndEffectTests
    {
        [Fact]
        public void LongPressedEffectResolvesToTheAndroidEffectAndRunsItsCommandOnLongPress()
        {
            var activity = new MainActivity();
            var effect = new LongPressedEffect();
            var events = new List<string>();
            effect.LongPressed += (sender, args) => events.Add("long pressed");
            effect.Tapped += (sender, args) => events.Add("tapped");
            var button = new Button();
            button.SetValue(LongPressedEffect.CommandProperty, new Command(parameter => events.Add($"command {parameter}")));
            button.SetValue(LongPressedEffect.CommandParameterProperty, "tip");
            button.Effects.Add(effect);
            activity.Show(new ContentPage { Content = new StackLayout { Children = { button } } });

            // The button's renderer view is a ViewGroup, and the clickable control is its first
            // child, so the clicks go to that child.
            var control = ((ViewGroup)MainActivity.NativeView(button)).GetChildAt(0);
            Assert.True(control.PerformLongClick());
            Assert.True(control.PerformClick());

            // The order is asserted: the bound command runs with its parameter before the
            // LongPressed event is raised, and a plain click only raises Tapped.
            Assert.Equal(new[] { "command tip", "long pressed", "tapped" }, events);
        }

        [Fact]
        public void LongPressedEffectOnALayoutListensOnItsContainerUntilRemoved()
        {
            var activity = new MainActivity();
            var effect = new LongPressedEffect();
            var longPresses = 0;
            effect.LongPressed += (sender, args) => longPresses++;
            var layout = new StackLayout();
            layout.Effects.Add(effect);
            activity.Show(new ContentPage { Content = layout });
            var container = MainActivity.NativeView(layout);

            container.PerformLongClick();
            // Removing the effect must detach its listener, so the second long click is not
            // counted.
            layout.Effects.Remove(effect);
            container.PerformLongClick();

            Assert.Equal(1, longPresses);
            // The container stays long-clickable even after the effect is gone.
            Assert.True(container.LongClickable);
        }

        [Fact]
        public void ActivityResultReachesSubscribers()
        {
            var activity = new MainActivity();
            var results = new List<(int, Result, Intent)>();
            activity.ActivityResult += (request, result, data) => results.Add((request, result, data));
            var data = new Intent(Intent.ActionSend);

            activity.StartActivityForResult(new Intent(Intent.ActionChooser), 7);
            // FinishStartedActivity hands the result to subscribers together with the request code
            // given at the start, 7 here.
            activity.FinishStartedActivity(Result.Ok, data);

            Assert.Equal(new[] { (7, Result.Ok, data) }, results);
        }
    }
}
