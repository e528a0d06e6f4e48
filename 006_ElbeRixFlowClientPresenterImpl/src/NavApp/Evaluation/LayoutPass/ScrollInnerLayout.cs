using System.Drawing;
using Client.Shared.FlexboxEngine;
using ElbeRix.Flow.Client.Presenter.NavApp;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.LayoutPass;

/// <summary>
/// Shared inner-layout shape for a scroll element: builds a measurement root whose scroll axis is
/// <see cref="FlexValue.Auto"/> / <see cref="FlexValue.Undefined"/>, runs one
/// <see cref="LayoutPassRunner.InnerScrollPass"/>, and derives a <see cref="ContentExtentCalculator"/>
/// extent from the result.
/// </summary>
internal static class ScrollInnerLayout
{
    /// <summary>
    /// Measures the scroll subtree under the bounded constraint. Returns both the laid-out result
    /// and the computed content extent so callers can inspect nested consequents.
    /// </summary>
    public static (FlexLayoutResult Layout, SizeF ContentSize) Measure(
        LayoutPassRunner layoutPassRunner,
        FlexNode scrollFlexNode,
        ScrollAxis scrollAxis,
        SizeF bounded)
    {
        var measurementNode = BuildMeasurementNode(scrollFlexNode, scrollAxis);
        var layout = layoutPassRunner.InnerScrollPass(
            measurementNode,
            bounded.Width,
            bounded.Height,
            scrollAxis);
        // The extent is derived from the measured layout together with the bounded size, so the
        // cross axis reported by the calculator is tied to the scroll view's own bound.
        var contentSize = ContentExtentCalculator.Compute(layout, scrollAxis, bounded);
        return (layout, contentSize);
    }

    /// <summary>
    /// Collapses the scroll axis on a shallow clone of <paramref name="scrollNode"/> and removes
    /// pinned size constraints on that axis so the measured subtree reflects its natural
    /// size; the cross axis keeps its existing size. Children are copied shallowly.
    /// </summary>
    private static FlexNode BuildMeasurementNode(FlexNode scrollNode, ScrollAxis scrollAxis)
    {
        // Only the scroll axis is cleared; MinWidth/MinHeight and all cross-axis constraints stay,
        // so a min size can still make the content larger than its natural size.
        FlexStyle measurementStyle = scrollAxis switch
        {
            ScrollAxis.X => scrollNode.Style with
            {
                Width = FlexValue.Auto,
                MaxWidth = FlexValue.Undefined
            },

            _ => scrollNode.Style with
            {
                Height = FlexValue.Auto,
                MaxHeight = FlexValue.Undefined
            }
        };

        // A fresh container is built around the same child nodes, so this pass writes layout into
        // those shared children, and the original scroll node's style is left untouched.
        return FlexNode.Container(measurementStyle, [.. scrollNode.Children]);
    }

    /// <summary>
    /// Projects a laid-out <see cref="SizeF"/> onto its scroll axis. X-axis scroll views report
    /// their width; Y-axis views report their height.
    /// </summary>
    public static float SizeOnAxis(SizeF size, ScrollAxis scrollAxis)
        => scrollAxis == ScrollAxis.X ? size.Width : size.Height;
}
