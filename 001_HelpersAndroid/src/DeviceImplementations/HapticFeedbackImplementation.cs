/*
 * Maps the shared FeedbackType values onto Android haptic constants and plays them on the native
 * view that renders the given Forms element.
 */
using Helpers.Xamarin.PlatformSpecific;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Helpers.Android.DeviceImplementations
{
	public class HapticFeedbackImplementation : IHapticFeedback
	{
		public void PerformHapticFeedback(VisualElement element, FeedbackType feedback)
		{
			// The element must already have a renderer, because the native view is taken from it.
			var renderer = Platform.GetRenderer(element)?.View;

			switch (feedback)
			{
				case FeedbackType.LongPress:
					renderer.PerformHapticFeedback(global::Android.Views.FeedbackConstants.LongPress);
					break;
				case FeedbackType.VirtualKey:
					renderer.PerformHapticFeedback(global::Android.Views.FeedbackConstants.VirtualKey);
					break;
				// KeyboardPress and KeyboardTap both produce the KeyboardTap constant.
				case FeedbackType.KeyboardPress:
					renderer.PerformHapticFeedback(global::Android.Views.FeedbackConstants.KeyboardTap);
					break;
				case FeedbackType.KeyboardTap:
					renderer.PerformHapticFeedback(global::Android.Views.FeedbackConstants.KeyboardTap);
					break;
				case FeedbackType.ClockTick:
					renderer.PerformHapticFeedback(global::Android.Views.FeedbackConstants.ClockTick);
					break;
				// CalendarDate produces no feedback, and neither does any value not listed in this
				// switch.
				case FeedbackType.CalendarDate:
					break;
				case FeedbackType.ContextClick:
					renderer.PerformHapticFeedback(global::Android.Views.FeedbackConstants.ContextClick);
					break;
				case FeedbackType.KeyboardRelease:
					renderer.PerformHapticFeedback(global::Android.Views.FeedbackConstants.KeyboardRelease);
					break;
				case FeedbackType.VirtualKeyRelease:
					renderer.PerformHapticFeedback(global::Android.Views.FeedbackConstants.VirtualKeyRelease);
					break;
				case FeedbackType.TextHandleMove:
					renderer.PerformHapticFeedback(global::Android.Views.FeedbackConstants.TextHandleMove);
					break;

			}
		}
	}
}
