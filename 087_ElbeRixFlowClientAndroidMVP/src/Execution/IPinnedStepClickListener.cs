/*
 * Receives clicks on pinned steps, with the expanded pinned item if there is one and the direction
 * to animate the change.
 */
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.MVP.Execution
{
    public interface IPinnedStepClickListener
    {
        void PinnedStepClicked(IMaybe<PinnedStepItem> expandedPinnedItem, PinnedChangedAnimationDirection direction);
    }

    public enum PinnedChangedAnimationDirection
    {
        None,
        Right,
        Left
    }
}
