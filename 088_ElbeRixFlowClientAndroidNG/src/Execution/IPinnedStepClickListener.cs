/*
 * Receives pinned-step clicks with the expanded item as an optional IMaybe value, plus the
 * direction in which to animate the change.
 */
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Framework.Util;

#nullable enable

namespace ElbeRix.Flow.Client.Android.NG.Execution
{
    public interface IPinnedStepClickListener
    {
        void PinnedStepClicked(IMaybe<PinnedStepItem> expandedPinnedItem, PinnedChangedAnimationDirection direction);
    }
}
