/*
 * Runs a delegate, after the adapter's own end handling, whenever an animator reports its end,
 * which Android also does after a cancel.
 */
namespace ElbeRix.Flow.Client.Android.NG.Shared.Listeners;

using System;
using global::Android.Animation;

internal class AnimationCompletedListener : AnimatorListenerAdapter
{
    private readonly Action _action;

    public AnimationCompletedListener(Action action)
    {
        _action = action;
    }

    public override void OnAnimationEnd(Animator? animation)
    {
        base.OnAnimationEnd(animation);
        _action();
    }
}
