/*
 * Moves a dragged VisualElement in response to pan gesture events. Started clears the per-gesture
 * state and records the element's translation. Each Running update bends the raw pan through a
 * power curve, moves the element, and measures speed from the change since the previous update.
 * Completed can spring the element back. Since this state lives in fields, one instance follows
 * one gesture at a time, and each Running update depends on an earlier Started. A separate tap
 * handler plays a short scale pulse.
 */
using System;
using Xamarin.Forms;

namespace Helpers.Xamarin.Animation
{
    public class VisualElementAnimationHelper
    {
        #region Fields

        /// <summary>
        /// Starts at MinValue, so the first Running update after Started measures across a huge
        /// interval and gets a speed near zero.
        /// </summary>
        private DateTimeOffset _previousMeasureTime = DateTimeOffset.MinValue;

        /// <summary>
        /// On Android the pan is built by adding each event's TotalX to this field; it keeps the
        /// raw pan, and speed is measured from the resisted offset.
        /// </summary>
        private double _totalPanX;
        private double _totalPanY;
        /// <summary>
        /// Resisted offset from the previous update; its difference from the current offset gives
        /// the step.
        /// </summary>
        private double _previousPanX; //pan num 2 point
        private double _previousPanY; //pan num 2 point
        private double _distance; //distance betwin 2 pan point

        /// <summary>
        /// Translation captured when the gesture starts. Every move is added to it, and Completed
        /// returns the element here.
        /// </summary>
        public double StartTranslationX;
        public double StartTranslationY;

        /// <summary>
        /// Recomputed on each Running update in translation units per second, from resisted offsets
        /// rather than raw finger movement.
        /// </summary>
        public double Speed { get; private set; }
        public double SpeedX { get; private set; }
        public double SpeedY { get; private set; }

        #endregion

        #region Methods

        public async void PanGesturePull(
            object sender,
            PanUpdatedEventArgs e,
            double resistanceFactorUpX = 0.7,
            double resistanceFactorDownX = 0.7,
            double resistanceFactorUpY =0.7,
            double resistanceFactorDownY =0.7,            
            bool returnToStartPosition = true)
        {
            var element = (VisualElement) sender;
            switch (e.StatusType)
            {
                case GestureStatus.Started:
                    // Stops a running return spring before the start position is captured, so the
                    // spring does not fight the new drag.
                    element.AbortAnimation("TranslateTo");
                    element.AbortAnimation("TranslateToEx");
                    this.StartTranslationX = element.TranslationX;
                    this.StartTranslationY = element.TranslationY;
                    _previousPanX = 0;
                    _previousPanY = 0;
                    _distance = 0;
                    _previousMeasureTime = DateTimeOffset.MinValue;
                    Speed = 0;
                    SpeedX = 0;
                    SpeedY = 0;
                    _totalPanX = 0;
                    _totalPanY = 0;
                    break;
                case GestureStatus.Running:
                    double panX, panY;
                    // On Android the pan value is accumulated across events; on other platforms
                    // TotalX and TotalY are used as given.
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        _totalPanX += e.TotalX;
                        _totalPanY += e.TotalY;
                        panX = _totalPanX;
                        panY = _totalPanY;
                        
                    }
                    else
                    {
                        panX = e.TotalX;
                        panY = e.TotalY;
                    }

                    double moveX;

                    // A positive pan uses the Up factor, and a zero or negative pan uses the Down
                    // factor. Example: panX 100 with 0.7 gives 100^0.7, about 25.1, and panX -100
                    // gives about -25.1. A factor of 1 moves one to one, and a factor of zero or
                    // below holds that axis at zero.
                    if (panX > 0)
                    {
                        if (resistanceFactorUpX > 0)
                        {
                            moveX = Math.Pow(Math.Abs(panX), resistanceFactorUpX) * Math.Sign(panX);
                        }
                        else
                        {
                            moveX = 0;
                        }
                    }
                    else
                    {
                        if (resistanceFactorDownX > 0)
                        {
                            moveX = Math.Pow(Math.Abs(panX), resistanceFactorDownX) * Math.Sign(panX);
                        }
                        else
                        {
                            moveX = 0;
                        }
                    }

                    double moveY;
                    if (panY > 0)
                    {
                        if (resistanceFactorUpY > 0)
                        {
                            moveY = Math.Pow(Math.Abs(panY), resistanceFactorUpY) * Math.Sign(panY);
                        }
                        else
                        {
                            moveY = 0;
                        }
                    }
                    else
                    {
                        if (resistanceFactorDownY > 0)
                        {
                            moveY = Math.Pow(Math.Abs(panY), resistanceFactorDownY) * Math.Sign(panY);
                        }
                        else
                        {
                            moveY = 0;
                        }
                    }

                    element.TranslationX = moveX + this.StartTranslationX;
                    element.TranslationY = moveY + this.StartTranslationY;

                    // Straight-line step between the previous and current resisted offsets.
                    _distance = Math.Sqrt(Math.Pow(moveX - _previousPanX, 2) +
                                          Math.Pow(moveY - _previousPanY, 2)); //developers.google.com/web/updates/2017/12/pointer-events#pointerevents_vs_pointer-events

                    var measureTime = DateTimeOffset.Now;
                    var timeDifference = (measureTime - _previousMeasureTime).TotalSeconds;
                    // Example: a 5-unit step taken 0.016 s after the previous update gives a speed
                    // of 312.5.
                    Speed = _distance / timeDifference;
                    SpeedX = (moveX - _previousPanX) / timeDifference;
                    SpeedY = (moveY - _previousPanY) / timeDifference;


                    // Kept for the next Running update's step and interval.
                    _previousPanX = moveX;
                    _previousPanY = moveY;
                    _previousMeasureTime = measureTime;
                    break;

                case GestureStatus.Completed:

                    // Only Completed can trigger the return, a 500 ms SpringOut back to the start
                    // translation.
                    if (returnToStartPosition)
                    {
                        await element.TranslateToEx(this.StartTranslationX, this.StartTranslationY, 500, Easing.SpringOut);
                    }

                    break;
            }
        }

        public async void AnimationTap(object sender, EventArgs e)
        {
            //Help:heartbeat animation, scaling view to 0.99x in 125ms then scaling back to 1.0x in 125ms
            VisualElement element = (VisualElement) sender;
            // Cancels any animation named ScaleTo before the pulse starts.
            element.AbortAnimation("ScaleTo");

            if (!element.AnimationIsRunning("ScaleTo"))
            {
                // ContinueWith starts the scale back to 1 only after the shrink task finishes.
                await element.ScaleToEx(0.99, 125, Easing.SinInOut).ContinueWith(t => element.ScaleToEx(1, 125, Easing.SinInOut));
            }
        }

        #endregion
    }
}
