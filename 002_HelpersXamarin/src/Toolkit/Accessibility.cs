/*
 * Estimates the user's font scale by comparing the platform's Caption size for a Label against 12,
 * never going below 1.
 */
using Xamarin.Forms;

namespace Helpers.Xamarin.Toolkit
{
    public class Accessibility
    {
        /// <summary>
        /// Gets a value indicating the current font scale factor.
        /// </summary>
        /// <remarks>
        /// Checks the default font scale by determining the current size of
        /// <see cref="F:Xamarin.Forms.NamedSize.Caption" />, and dividing it by an expected size of 12.
        /// </remarks>
        /// <returns>The larger of 1 and Device.GetNamedSize(NamedSize.Caption, typeof(Label)) / 12.</returns>
        public double GetFontScaleFactor()
        {
            const double defaultFontSize = 12;
            var currentFontSize = Device.GetNamedSize(NamedSize.Caption, typeof(Label));
            // Example: a Caption size of 15 gives 1.25, and a size of 10 gives 0.83, which is
            // raised to 1.
            return System.Math.Max(1, currentFontSize / defaultFontSize);
        }
    }
}
