/*
 * Directions for animating a pinned-step change; None is the first member, so it is the default
 * value.
 */
#nullable enable

namespace ElbeRix.Flow.Client.Android.NG.Execution
{
    public enum PinnedChangedAnimationDirection
    {
        None,
        Right,
        Left
    }
}
