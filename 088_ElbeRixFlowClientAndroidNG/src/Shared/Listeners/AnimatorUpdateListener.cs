/*
 * Runs a delegate on every animation frame update. The animator is not passed on, so the delegate
 * has to get any animated value elsewhere.
 */
using System;
using Android.Animation;
using Java.Lang;
using Object = Java.Lang.Object;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Listeners;

public class AnimatorUpdateListener : Object, ValueAnimator.IAnimatorUpdateListener
{
    private readonly Action _action;

    public AnimatorUpdateListener(Action action)
    {
        _action = action;
    }

    public void OnAnimationUpdate(ValueAnimator? animation)
    {
        _action();
    }
}
