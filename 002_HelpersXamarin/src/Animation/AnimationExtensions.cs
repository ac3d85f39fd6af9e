/*
 * Extension methods that run Xamarin.Forms animations. When the global AnimationsEnabled switch is
 * off or the element has no size yet, they jump straight to the end value instead, optionally
 * waiting the animation's length so awaiting callers keep their timing. Colour and double
 * animations wrap IAnimatable.Animate in a TaskCompletionSource and blend linearly between two
 * values, while movement, rotation, scale and fade wrap the built-in methods. Looping helpers
 * rotate, bounce, blink, shake or flash an element, and named animations abort a running one of
 * the same name first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
namespace Helpers.Xamarin.Animation
{
	public static class AnimationExtensions
	{
		public static bool AnimationsEnabled { get; set; } = true;
        /// <summary>
        /// Ids of elements running the timer-based blink used while animations are off, so a second
        /// call for the same element returns at once instead of starting another loop.
        /// </summary>
        private static List<Guid> _blinkAnimationStarted;

        /// <summary>
        /// A non-visual animatable depends only on the switch. A visual element also needs a
        /// positive width and height, which stay at -1 until it is laid out.
        /// </summary>
        private static bool CanAnimate(IAnimatable animatable)
        {
            if (animatable is VisualElement visualElement)
            {
				return (AnimationsEnabled && visualElement.Width > 0 && visualElement.Height > 0);
            }
            return AnimationsEnabled;
        }

        public static async Task<bool> ChangeBackgroundColorTo(this VisualElement self, Color newColor, uint length = 250, Easing easing = null, bool delayIfAnimationDisabled = false)
		{
			if (self == null)
				return false;
			var ret = false;
			// A zero-size element is treated as if the caller asked for the delay, so awaiting
			// code still waits length ms even though the colour is set at once.
			delayIfAnimationDisabled = delayIfAnimationDisabled || self.Width <= 0 || self.Height <= 0;
			if (self.AnimationIsRunning(nameof(ChangeBackgroundColorTo)))
				self.AbortAnimation(nameof(ChangeBackgroundColorTo));
			if (!CanAnimate(self))
			{
				self.BackgroundColor = newColor;
				if (delayIfAnimationDisabled)
					await Task.Delay((int) length);
				// ret is still false here, so false also means the colour was set without
				// animating.
				return ret;
			}
			var fromColor = self.BackgroundColor;

            try
            {
				ret = await TransmuteColorPropertyAnimation(self, color => self.BackgroundColor = color, nameof(ChangeBackgroundColorTo), ((t) => TransformLikeOpacity(fromColor, newColor, t)), length, easing);
			} catch
            {
				self.BackgroundColor = fromColor;
			}
			return ret;
		}
		/// <summary>
		/// Same flow as ChangeBackgroundColorTo, but the caller supplies the setter and the start
		/// colour. All callers on one element share the abort name, so a new call stops any earlier
		/// one on that element.
		/// </summary>
		public static async Task<bool> ChangeColorPropertyTo(this VisualElement self, Action<Color> setter, Color fromColor, Color newColor, uint length = 250, Easing easing = null, bool delayIfAnimationDisabled = false)
		{
			if (self == null)
				return false;
			var ret = false;
			delayIfAnimationDisabled = delayIfAnimationDisabled || self.Width <= 0 || self.Height <= 0;
			if (self.AnimationIsRunning(nameof(ChangeColorPropertyTo)))
				self.AbortAnimation(nameof(ChangeColorPropertyTo));

			if (!CanAnimate(self))
			{
				setter(newColor);
				if (delayIfAnimationDisabled)
					await Task.Delay((int) length);
				return ret;
			}

            try
            {
				ret = await TransmuteColorPropertyAnimation(self, setter, nameof(ChangeColorPropertyTo), ((t) => TransformLikeOpacity(fromColor, newColor, t)), length, easing);
			} catch
            {
				setter(fromColor);
			}
            return ret;
		}

		static Task<bool> TransmuteColorPropertyAnimation(VisualElement element, Action<Color> setter, string name, Func<double, Color> transform, uint length = 250, Easing easing = null)
		{
			if (easing == null)
				easing = Easing.Linear;
			var taskCompletionSource = new TaskCompletionSource<bool>();

			// Ticks every 16 ms over length ms, and the finished callback's flag becomes the task
			// result.
			element.Animate(name, transform, setter, 16, length, easing, (v, c) => taskCompletionSource.SetResult(c));
			return taskCompletionSource.Task;
		}

		/// <summary>
		/// Blends each channel linearly: at t = 0.25, going from red (1,0,0,1) to blue (0,0,1,1)
		/// gives (0.75, 0, 0.25, 1).
		/// </summary>
		static Color TransformLikeOpacity(Color fromColor, Color newColor, double t)
		{
			var _t = 1 - t;
			var red = (_t * fromColor.R) + (t * newColor.R);
			var green = (_t * fromColor.G) + (t * newColor.G);
			var blue = (_t * fromColor.B) + (t * newColor.B);
			var alpha = (_t * fromColor.A) + (t * newColor.A);
			return Color.FromRgba(red, green, blue, alpha);
		}

		/// <summary>
		/// Callers cannot await this method; it returns once the animation is committed or, with
		/// animations off, once the fallback loop ends.
		/// </summary>
		public static async void BlinkAnimation(this VisualElement self, Func<bool> repeat = null, double minimumOpacity=0, uint length = 1000)
		{
			if (self == null)
				return;
			if (self.AnimationIsRunning(nameof(BlinkAnimation)))
				self.AbortAnimation(nameof(BlinkAnimation));
			if (!AnimationsEnabled)
			{
				if (_blinkAnimationStarted == null)
				{
					_blinkAnimationStarted = new List<Guid>();
				}

				if (_blinkAnimationStarted.Contains(self.Id))
				{
					return;
				}
				_blinkAnimationStarted.Add(self.Id);

				// The fallback sets opacity to 1, then to minimumOpacity, every half length. It
				// stops when animations are re-enabled or repeat returns false; with no repeat, it
				// loops for as long as animations stay off.
				while (!AnimationsEnabled && (repeat?.Invoke() ?? true))
				{
					self.Opacity = 1;
					await Task.Delay((int)length / 2);
					self.Opacity = minimumOpacity;
					await Task.Delay((int)length / 2);
				}
				_blinkAnimationStarted.Remove(self.Id);
				return;
			}
			global::Xamarin.Forms.Animation animationDimOut = new global::Xamarin.Forms.Animation(l => { self.Opacity = l; },
				1.0,
				minimumOpacity,
				Easing.SinIn);

			global::Xamarin.Forms.Animation animationDimIn = new global::Xamarin.Forms.Animation(l => { self.Opacity = l; },
				minimumOpacity,
				1.0,
				Easing.SinOut);
			global::Xamarin.Forms.Animation anim = new global::Xamarin.Forms.Animation();
			// Each cycle dims over the first 30 percent of length, stays dim, then recovers over
			// the last 30 percent. For length 1000 that is 300 ms out, 400 ms dim and 300 ms in.
			anim.Add(0, 0.3, animationDimOut);
			anim.Add(0.7, 1.0, animationDimIn);

            // Polls once a second until the element has a size; an element that is never laid out
            // keeps this loop running.
            while (self.Width <= 0 || self.Height <= 0)
            {
				await Task.Delay(1000);
            }
			anim.Commit(self, nameof(BlinkAnimation), length: length, easing: Easing.Linear, repeat: repeat);
		}

		/// <summary>
		/// Logs the view, then calls InvalidateMeasure, which is not public, by finding it by name
		/// through reflection. A null view is only logged.
		/// </summary>
		public static void InvalidateSize(this View view)
		{
			Helpers.Tests.LogStream.WriteLine($"InvalidateSize: {view}");
			if (view != null)
			{
				var method = typeof(VisualElement).GetTypeInfo().DeclaredMethods.FirstOrDefault(m => m.Name == "InvalidateMeasure");
                if (method != null)
				    method.Invoke(view, null);
            }
		}
		public static async void ShakeAnimation(this VisualElement self)
		{
			if (self == null)
				return;
			if (self.AnimationIsRunning(nameof(ShakeAnimation)))
				self.AbortAnimation(nameof(ShakeAnimation));
			// Six 50 ms moves of shrinking size (15, 10 and 5 each way) take about 300 ms, then
			// TranslationX snaps back to 0. Each move also sets TranslationY to 0 and passes the
			// delay flag, so the timing holds when animations are off.
			var timeout = 50u;
			await self.TranslateToEx(-15, 0, timeout, null, true);
			await self.TranslateToEx(15, 0, timeout, null, true);
			await self.TranslateToEx(-10, 0, timeout, null, true);
			await self.TranslateToEx(10, 0, timeout, null, true);
			await self.TranslateToEx(-5, 0, timeout, null, true);
			await self.TranslateToEx(5, 0, timeout, null, true);
			self.TranslationX = 0;
		}

		/// <summary>
		/// Works on any IAnimatable. Unlike the VisualElement helpers, it does not force the delay
		/// for a zero-size element, though CanAnimate still skips animating it.
		/// </summary>
		public static async Task<bool> AnimateDoublePropertyTo(this IAnimatable self, Action<double> setter, double fromValue, double newValue, uint length = 250, Easing easing = null, bool delayIfAnimationDisabled = false)
		{
			if (self == null)
				return false;
			var ret = false;
			if (self.AnimationIsRunning(nameof(AnimateDoublePropertyTo)))
				self.AbortAnimation(nameof(AnimateDoublePropertyTo));

			if (!CanAnimate(self))
			{
				setter(newValue);
				if (delayIfAnimationDisabled)
					await Task.Delay((int)length);
				return ret;
			}
			try
			{
				ret = await TransmuteDoublePropertyAnimation(self, setter, nameof(AnimateDoublePropertyTo), ((t) => TransformDoubleValue(fromValue, newValue, t)), length, easing);
			}
			catch
			{
				setter(fromValue);
			}
			return ret;
		}
		private static Task<bool> TransmuteDoublePropertyAnimation(IAnimatable element, Action<double> setter, string name, Func<double, double> transform, uint length = 250, Easing easing = null)
		{
			if (easing == null)
				easing = Easing.Linear;
			var taskCompletionSource = new TaskCompletionSource<bool>();

			element.Animate(name, transform, setter, 16, length, easing, (v, c) => taskCompletionSource.SetResult(c));
			return taskCompletionSource.Task;
		}

		static double TransformDoubleValue(double fromValue, double newValue, double t)
		{
			// Going from 10 to 20, t = 0.3 gives 10 + 0.3 * 10 = 13.
			return fromValue + (t * (newValue - fromValue));
		}

		public static async Task<bool> TranslateToEx(this VisualElement self, double x, double y, uint length = 250, Easing easing = null, bool delayIfAnimationDisabled = false)
        {
			if (self == null)
				return false;
			// The Ex methods share one pattern. If CanAnimate fails, they set the end value at
			// once, wait length ms if asked or if the element has no size, and return false.
			// Otherwise they return the built-in animation's result.
			delayIfAnimationDisabled = delayIfAnimationDisabled || self.Width <= 0 || self.Height <= 0;
			var ret = false;
			if (!CanAnimate(self))
            {
				self.TranslationX = x;
				self.TranslationY = y;
				if (delayIfAnimationDisabled)
					await Task.Delay((int)length);
			}
			else
				ret = await self.TranslateTo(x, y, length, easing);
			return ret;
        }
		public static async Task<bool> RotateToEx(this VisualElement self, double rotation, uint length = 250, Easing easing = null, bool delayIfAnimationDisabled = false)
        {
			if (self == null)
				return false;
			delayIfAnimationDisabled = delayIfAnimationDisabled || self.Width <= 0 || self.Height <= 0;
			var ret = false;
			if (!CanAnimate(self))
            {
				self.Rotation = rotation;
				if (delayIfAnimationDisabled)
					await Task.Delay((int)length);
			}
			else
				ret = await self.RotateTo(rotation, length, easing);
			return ret;
        }
		public static async Task<bool> ScaleToEx(this VisualElement self, double scale, uint length = 250, Easing easing = null, bool delayIfAnimationDisabled = false)
        {
			if (self == null)
				return false;
			delayIfAnimationDisabled = delayIfAnimationDisabled || self.Width <= 0 || self.Height <= 0;
			var ret = false;
			if (!CanAnimate(self))
            {
				self.Scale = scale;
				if (delayIfAnimationDisabled)
					await Task.Delay((int)length);
			}
			else
				ret = await self.ScaleTo(scale, length, easing);
			return ret;
        }
		public static async Task<bool> FadeToEx(this VisualElement self, double opacity, uint length = 250, Easing easing = null, bool delayIfAnimationDisabled = false)
        {
			if (self == null)
				return false;
			delayIfAnimationDisabled = delayIfAnimationDisabled || self.Width <= 0 || self.Height <= 0;
			var ret = false;
			if (!CanAnimate(self))
            {
				self.Opacity = opacity;
				if (delayIfAnimationDisabled)
					await Task.Delay((int)length);
			}
			else
				ret = await self.FadeTo(opacity, length, easing);
			return ret;
        }

		public static async Task RotateElement(this VisualElement self, CancellationToken cancellation, uint length = 250, Easing easing = null)
        {
			if (self == null)
				return;
            while (!cancellation.IsCancellationRequested)
            {
				// One full turn, then an instant reset to 0 so that the next turn again starts
				// from 0. Cancellation is only checked between turns.
				await self.RotateToEx(360, length, easing, true);
				await self.RotateToEx(0, 0);
			}
		}
		public static async Task JumpElement(this VisualElement self, CancellationToken cancellation, double delta, uint length = 250, Easing easing = null)
        {
			if (self == null)
				return;
			// Bounces relative to the TranslationY read at the start, moving up by delta and back,
			// until cancelled.
			var current = self.TranslationY;
			while (!cancellation.IsCancellationRequested)
            {
				await self.TranslateToEx(0, current - delta, length, Easing.CubicOut, true);
				await self.TranslateToEx(0, current, length, Easing.CubicIn, true);
            }
		}

		public static async Task FlashAnimation(this VisualElement self, uint length = 200, Easing easing = null)
		{
			if (self == null)
				return;
            if (self.AnimationIsRunning(nameof(FlashAnimation)))
                self.AbortAnimation(nameof(FlashAnimation));
            // Fades to 0 and then back to 1, so the element always ends fully opaque, whatever its
            // opacity was before.
            await self.FadeToEx(0, length, easing);
            await self.FadeToEx(1, length, easing);
		}
	}
}
