/*
 * Wrapping layout that places visible children left to right and starts a new row when the next
 * child would pass the available width. Each row is as tall as its tallest child, margins
 * included. OnMeasure applies the same wrapping rule to report the needed height. Children already
 * laid out glide to their new spots, newly added ones grow from zero scale, and removed ones
 * shrink away before the base removal runs.
 */
using System;
using Xamarin.Forms;

namespace Helpers.Xamarin.CustomControls
{
    /// <summary>
    /// Animation code from <see href="https://social.msdn.microsoft.com/Forums/en-US/a49c8dce-fa93-4533-9abd-46acb0120d32/is-there-an-animated-flexlayout-in-xamarin-forms?forum=xamarinforms" />
    /// </summary>
    public class AnimatedFlexLayout : Layout<View>
    {
        protected override void OnChildRemoved(Element child)
        {
            if (child is View view)
            {
                // ScaleTo's continuation may run off the UI thread, so the base removal is posted
                // back to the main thread once the 250 ms shrink ends.
                view.ScaleTo(0, 250, Easing.SinIn).ContinueWith(task => Device.BeginInvokeOnMainThread(() => base.OnChildRemoved(child)));
            }
            else
            {
                base.OnChildRemoved(child);
            }
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            double drawX = x;
            double drawY = y;
            double biggest = 0;

            foreach (var child in Children)
            {
                //check if the child is visible
                if (child.IsVisible)
                {
                    //request the child size
                    var childReq = child.Measure(double.PositiveInfinity, double.PositiveInfinity);

                    //Calculate size needed to show child
                    var childWidth = childReq.Request.Width + child.Margin.HorizontalThickness;
                    var childHeight = childReq.Request.Height + child.Margin.VerticalThickness;


                    // Example with width 300 and 120-wide children starting at x 0: the first goes
                    // at 0 and the second at 120. The third would end at 360, so it wraps back to
                    // x, with drawY raised by the row's tallest height. A first child wider than
                    // the row also wraps, but with biggest at 0 it stays on the same line.
                    if (drawX + childWidth > x + width)
                    {
                        drawX = x;
                        drawY += biggest;
                        biggest = 0;
                    }

                    // The child is placed at its requested size inside its margins, while drawX
                    // advances by that size plus both margins.
                    var destination = new Rectangle(drawX + child.Margin.Left, drawY + child.Margin.Top, childReq.Request.Width, childReq.Request.Height);

                    // Positive bounds mean the child was laid out before, so it animates from
                    // where it already is.
                    if (child.Bounds.Width > 0 && child.Bounds.Height > 0)
                    { child.LayoutTo(destination, 500, easing: Easing.BounceOut); }
                    else
                    {
                        //Give it a zero size so it can animate into place
                        child.Scale = 0;
                        child.Layout(destination);
                        child.ScaleTo(1, 250, Easing.SinOut);
                    }
                    biggest = Math.Max(biggest, childHeight);

                    drawX += childWidth;
                }
            }
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            double totalWidth = 0;
            double totalHeight = 0;

            double rowWidth = 0;
            double rowHeight = 0;

            foreach (var child in Children)
            {
                if (child.IsVisible)
                {
                    var childReq = child.Measure(double.PositiveInfinity, double.PositiveInfinity); //always try for full size

                    var childWidth = childReq.Request.Width + child.Margin.HorizontalThickness;
                    var childHeight = childReq.Request.Height + child.Margin.VerticalThickness;

                    // Example of row heights: with constraint 300 and 120-wide children 40, 50 and
                    // 30 high, the first two share a row of 50. The third opens a new row, so the
                    // total is 80 once the last row is added.
                    if (rowWidth + childWidth > widthConstraint)
                    {
                        totalWidth = Math.Max(rowWidth, totalWidth);
                        totalHeight += rowHeight;

                        rowWidth = childWidth;
                        rowHeight = childHeight;
                    }
                    else
                    {
                        rowWidth += childWidth;
                        rowHeight = Math.Max(rowHeight, childHeight);
                    }
                }
            }

            totalWidth = Math.Max(rowWidth, totalWidth); //don't forget the last (partial) row or if there is only one row
            totalHeight += rowHeight;

            return new SizeRequest(new Size(totalWidth, totalHeight));
        }
    }
}
