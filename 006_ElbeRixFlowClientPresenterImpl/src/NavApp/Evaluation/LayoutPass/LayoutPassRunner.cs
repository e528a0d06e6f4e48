using Client.Shared.FlexboxEngine;
using ElbeRix.Flow.Client.Presenter.NavApp;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.LayoutPass;

/// <summary>
/// Lightweight wrapper over <see cref="IFlexLayoutEngine"/> that exposes the two layout calls
/// needed by <see cref="NavAppEvaluator"/>:
/// - Root pass: top-level layout against the device viewport.
/// - Inner scroll pass: once per <see cref="NavAppScrollElement"/>, constraining the bounded
///   axis to the scroll view's size while leaving the scrollable axis <c>NaN</c> so the
///   content lays out at its natural size on the scroll axis.
/// </summary>
internal sealed class LayoutPassRunner
{
    private readonly IFlexLayoutEngine _flexLayoutEngine;

    public LayoutPassRunner(IFlexLayoutEngine flexLayoutEngine)
    {
        _flexLayoutEngine = flexLayoutEngine;
    }

    public FlexLayoutResult RootPass(FlexNode root, float viewportWidth, float viewportHeight)
    {
        // Layout direction is fixed to left-to-right for every root pass.
        return _flexLayoutEngine.CalculateLayout(root, viewportWidth, viewportHeight, FlexLayoutDirection.LeftToRight);
    }

    /// <summary>
    /// Runs an inner layout pass for a detached scroll subtree. The axis matching
    /// <paramref name="scrollAxis"/> receives <c>NaN</c> (infinity surrogate) so the subtree's
    /// natural size on that axis is measured; the opposite axis is bounded to
    /// <paramref name="boundedWidth"/> / <paramref name="boundedHeight"/>.
    /// </summary>
    public FlexLayoutResult InnerScrollPass(
        FlexNode subtree,
        float boundedWidth,
        float boundedHeight,
        ScrollAxis scrollAxis)
    {
        // X scroll leaves width unbounded and Y scroll leaves height unbounded; the other axis is
        // always passed through as given.
        float passedWidth = scrollAxis == ScrollAxis.X ? float.NaN : boundedWidth;
        float passedHeight = scrollAxis == ScrollAxis.Y ? float.NaN : boundedHeight;
        return _flexLayoutEngine.CalculateLayout(subtree, passedWidth, passedHeight, FlexLayoutDirection.LeftToRight);
    }

    /// <summary>
    /// Maps a flex direction to its primary scroll axis. <see cref="FlexDirection.Row"/> and
    /// <see cref="FlexDirection.RowReverse"/> scroll horizontally; all others scroll vertically.
    /// </summary>
    public static ScrollAxis ToScrollAxis(FlexDirection direction)
    {
        // Column and ColumnReverse, plus any other value, map to the Y axis.
        return direction is FlexDirection.Row or FlexDirection.RowReverse
            ? ScrollAxis.X
            : ScrollAxis.Y;
    }
}
