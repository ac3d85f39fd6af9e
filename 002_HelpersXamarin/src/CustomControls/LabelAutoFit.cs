/*
 * Label that binary-searches the largest font size within its min and max limits at which its text
 * fits the current width and height, then applies it to the label and every span. It reruns on
 * changes to size, text, font family, font attributes or either limit. Each FontCalc trial sets a
 * candidate size on the label itself and measures it with width capped at 95% and height
 * unbounded. The label therefore holds trial sizes until the final size is set.
 */
using System;
using Microsoft.AppCenter.Crashes;
using Helpers.Tests;
using Xamarin.Forms;

namespace Helpers.Xamarin.CustomControls
{
    public class LabelAutoFit : Label
    {
        /// <summary>
        /// Drops calls that arrive while a search runs, and is cleared in finally so that a failed
        /// search does not block later ones.
        /// </summary>
        private volatile bool _calculationInProgress;

        public static readonly BindableProperty MaxFontSizeProperty = BindableProperty.Create("MaxFontSize", typeof(double), typeof(LabelAutoFit), 100.0);

        [TypeConverter(typeof(FontSizeConverter))]
        public double MaxFontSize { get { return (double) GetValue(MaxFontSizeProperty); } }

        public static readonly BindableProperty MinFontSizeProperty = BindableProperty.Create("MinFontSize", typeof(double), typeof(LabelAutoFit), 1.0);

        [TypeConverter(typeof(FontSizeConverter))]
        public double MinFontSize { get { return (double) GetValue(MinFontSizeProperty); } }

        public LabelAutoFit()
        {
        }

        protected override void OnPropertyChanged(string? propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            switch (propertyName)
            {
                case "Height":
                case "Width":
                case "Text":
                case "FontFamily":
                case "FontAttributes":
                case "MaxFontSize":
                case "MinFontSize":
                    LogStream.WriteLine("Autofit '" + Text + "' reason: " + propertyName);
                    RecalculateFontSize(this, null);
                    break;
            }
        }

        private void RecalculateFontSize(object? sender, EventArgs? args)
        {
            if (sender == null) { return; }

            View label = (View) sender;
            // A label without a size, as before its first layout, cannot be fitted, so the search
            // waits for a later Width or Height change.
            if (label.Width <= 0 || label.Height <= 0) { return; }

            if (_calculationInProgress) { return; } //ignore

            _calculationInProgress = true;
            try
            {
                // Clamps the limits so that min is at least 1 and at most max, and max is at least
                // min plus 1. Example: min 20 and max 10 become 10 and 11, while min 0.5 and max
                // 100 become 1 and 100.
                double adjustedMinFontSize = System.Math.Max(System.Math.Min(MinFontSize, MaxFontSize), 1.0);
                double adjustedMaxFontSize = System.Math.Max(MaxFontSize, adjustedMinFontSize + 1);

                this.InvalidateMeasure();

                FontCalc lowerFontCalc, upperFontCalc;

                //this ensures the label will fit in the width
                double widthRestrict = 0.95; //5 % margin

                // A current size within range narrows the search: if it overflows the label it
                // becomes the upper bound, otherwise the lower bound.
                if (FontSize >= adjustedMinFontSize && FontSize <= adjustedMaxFontSize)
                {
                    //let's first check the current value
                    var currentCalc = new FontCalc(this, FontSize, label.Width * widthRestrict, -1); //ignore height
                    if (currentCalc.TextHeight > label.Height || currentCalc.TextWidth > label.Width)
                    {
                        lowerFontCalc = new FontCalc(this, adjustedMinFontSize, label.Width * widthRestrict, -1);
                        upperFontCalc = currentCalc;
                    }
                    else
                    {
                        lowerFontCalc = currentCalc;
                        upperFontCalc = new FontCalc(this, adjustedMaxFontSize, label.Width * widthRestrict, -1);
                    }
                }
                else
                {
                    lowerFontCalc = new FontCalc(this, adjustedMinFontSize, label.Width * widthRestrict, -1);
                    upperFontCalc = new FontCalc(this, adjustedMaxFontSize, label.Width * widthRestrict, -1);
                }

                LogStream.WriteLine($"Autofit start '{Text}' upperFontCalc: {upperFontCalc.FontSize}, lowerFontCalc: {lowerFontCalc.FontSize}, dif: {upperFontCalc.FontSize - lowerFontCalc.FontSize} ({ Width }x{ Height })");
                while (upperFontCalc.FontSize - lowerFontCalc.FontSize > 1)	//Only change value if there is a difference
                {
                    LogStream.WriteLine($"Autofit '{Text}' upperFontCalc: {upperFontCalc.FontSize}, lowerFontCalc: {lowerFontCalc.FontSize}, dif: {upperFontCalc.FontSize - lowerFontCalc.FontSize} ({ Width }x{ Height })");
                    // The midpoint is rounded after adding 0.1: bounds 10 and 13 give 11.6, so 12,
                    // while bounds 10 and 12 give 11.1, so 11.
                    double middleFontSize = System.Math.Round(((lowerFontCalc.FontSize + upperFontCalc.FontSize) / 2f) + 0.1);
                    FontCalc middleFontCalc = new FontCalc(this, middleFontSize, label.Width * widthRestrict, -1); //ignore height

                    // A fitting trial raises the lower bound and an overflowing one lowers the
                    // upper bound, so the lower bound tracks the largest size found to fit. The
                    // loop ends once the bounds are within 1 of each other.
                    if (middleFontCalc.TextHeight > label.Height + label.Margin.VerticalThickness || middleFontCalc.TextWidth > label.Width + label.Margin.HorizontalThickness)
					{ upperFontCalc = middleFontCalc; }
					else                                            { lowerFontCalc = middleFontCalc; }
				}

                // The trials left the label at the last trial size, so the result is clamped to
                // the limits and written back here. The label gets it rounded down, and spans get
                // the unrounded value.
                double newFontSize = lowerFontCalc.FontSize;
                newFontSize = System.Math.Min(newFontSize, adjustedMaxFontSize);
                newFontSize = System.Math.Max(newFontSize, adjustedMinFontSize);
                LogStream.WriteLine($"Autofit final '{Text}' FontSize: {newFontSize} ({ Width }x{ Height })");

                FontSize = System.Math.Floor(newFontSize);
				if (FormattedText?.Spans != null)
				{ foreach (Span span in FormattedText.Spans) { span.FontSize = newFontSize; } }
			}
            catch (Exception ex)
            {
                LogStream.WriteLine($"[EXCEPTION] {ex}", false);
                // Errors are logged and reported to App Center Crashes instead of propagating out
                // of the property change.
                Crashes.TrackError(ex);
            }
            finally { _calculationInProgress = false; }
        }
    }

    internal struct FontCalc
    {
        public double FontSize { get; private set; }
        public double TextHeight { get; private set; }
        public double TextWidth { get; private set; }

        /// <summary>
        /// Applies the candidate size to a Label and its spans, or to a Button, then measures the
        /// element including margins, where a negative container dimension means unbounded. Other
        /// element types are measured at their existing size.
        /// </summary>
        public FontCalc(VisualElement element, double fontSize, double containerWidth, double containerHeight) : this()
        {
            FontSize = fontSize;
            if (element is Label label)
            {
                label.FontSize = fontSize;
                if (label.FormattedText?.Spans != null)
                {
                    foreach (Span span in label.FormattedText.Spans)
                    { span.FontSize = fontSize; }
                }
            }
            else if (element is Button button) { button.FontSize = fontSize; }

            if (containerWidth < 0) { containerWidth = double.PositiveInfinity; }
            if (containerHeight < 0) { containerHeight = double.PositiveInfinity; }

            var measuredSize = element.Measure(containerWidth, containerHeight, MeasureFlags.IncludeMargins);
            TextHeight = measuredSize.Request.Height;
            TextWidth = measuredSize.Request.Width;
        }
    }
}
