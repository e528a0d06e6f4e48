/*
 * Decides whether a repeater may be filled lazily: only when the axis its parent grows along
 * equals the scroll axis of its nearest scrolling ancestor.
 */
using ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.LayoutPass;
using ElbeRix.Flow.Client.Presenter.NavApp;
using Client.Shared.FlexboxEngine;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.ResolvedTree;

internal static class LazyEligibility
{
    public static bool IsEligible(AncestorContext ancestor)
    {
        var growthAxis = EffectiveGrowthAxis(ancestor.ParentStyle);
        return growthAxis == ancestor.ScrollableAncestorAxis;
    }

    private static ScrollAxis EffectiveGrowthAxis(FlexStyle parentStyle)
    {
        var reverseAxis = LayoutPassRunner.ToScrollAxis(parentStyle.FlexDirection);
        // A non-wrapping parent grows along the axis ToScrollAxis gives for its flex direction.
        if (parentStyle.FlexWrap == FlexWrap.NoWrap)
        {
            return reverseAxis;
        }

        // A wrapping parent adds lines across that axis, so the axis is swapped: Column becomes
        // Row and anything else becomes Column.
        return reverseAxis == ScrollAxis.Column ? ScrollAxis.Row : ScrollAxis.Column;
    }
}
