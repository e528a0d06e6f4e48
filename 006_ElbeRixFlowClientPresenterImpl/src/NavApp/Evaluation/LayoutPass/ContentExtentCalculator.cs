using System;
using System.Drawing;
using Client.Shared.FlexboxEngine;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.LayoutPass
{
    /// <summary>
    /// Content extent along the scroll axis after the inner layout pass —
    /// equal to or greater than the bounded (viewport) size.
    /// </summary>
    internal static class ContentExtentCalculator
    {
        public static SizeF Compute(
            FlexLayoutResult innerPassRoot,
            ElbeRix.Flow.Client.Presenter.NavApp.ScrollAxis scrollAxis,
            SizeF bounded)
        {
            var naturalExtent = ComputeNaturalExtent(innerPassRoot, scrollAxis);
            // Only the scroll axis can grow past the viewport; the other axis keeps the bounded
            // size.
            var extentWidth = scrollAxis == ElbeRix.Flow.Client.Presenter.NavApp.ScrollAxis.Horizontal
                ? MathF.Max(bounded.Width, naturalExtent)
                : bounded.Width;
            var extentHeight = scrollAxis == ElbeRix.Flow.Client.Presenter.NavApp.ScrollAxis.Vertical
                ? MathF.Max(bounded.Height, naturalExtent)
                : bounded.Height;
            // Rounding up to whole units keeps fractional content, such as 300.2, from being
            // clipped to 300.
            return new SizeF(MathF.Ceiling(extentWidth), MathF.Ceiling(extentHeight));
        }

        /// <summary>
        /// Natural main-axis extent: maximum of child span end (including their outer margin edge)
        /// plus this container's content-box end bias along that axis.
        /// </summary>
        public static float ComputeNaturalExtent(FlexLayoutResult innerPassRoot, ElbeRix.Flow.Client.Presenter.NavApp.ScrollAxis scrollAxis)
        {
            // Both axes are measured in one loop, although only the one matching the scroll axis
            // is returned.
            var span = 0f;
            var crossSpan = 0f;
            foreach (var child in innerPassRoot.Children)
            {
                // The trailing margin counts, so a child at X 10, width 100, right margin 8 ends
                // at 118.
                var spanEnd = child.X + child.Width + child.Margin.Right;
                var crossEnd = child.Y + child.Height + child.Margin.Bottom;
                if (spanEnd > span) span = spanEnd;
                if (crossEnd > crossSpan) crossSpan = crossEnd;
            }

            // Dimension-local content-box offset (padding + border on the trailing edge).
            var spanTail = innerPassRoot.Padding.Right + innerPassRoot.Border.Right;
            var crossTail = innerPassRoot.Padding.Bottom + innerPassRoot.Border.Bottom;

            // The container's own laid-out size is a floor, so with no children the extent is
            // never below it.
            return scrollAxis == ElbeRix.Flow.Client.Presenter.NavApp.ScrollAxis.Horizontal
                ? MathF.Max(innerPassRoot.Width, span + spanTail)
                : MathF.Max(innerPassRoot.Height, crossSpan + crossTail);
        }
    }
}
