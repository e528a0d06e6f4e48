/*
 * Drops clicks that arrive while the injected throttle state says it cannot fire; listeners
 * sharing one state are throttled together. The fire time is recorded before the delegate runs, so
 * the click counts even if the delegate throws.
 */
using System;
using Android.Views;
using Java.Lang;
using Object = Java.Lang.Object;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Listeners;

public class ThrottleActionClickListener : Object, View.IOnClickListener
{
    private readonly IThrottleState _throttleState;
    private readonly Action _onClickEvent;

    public ThrottleActionClickListener(Action onClickEvent, IThrottleState throttleState)
    {
        _throttleState = throttleState;
        _onClickEvent = onClickEvent;
    }

    public void OnClick(View? v)
    {
        if (!_throttleState.CanFire())
        {
            return;
        }

        _throttleState.Fire();
        _onClickEvent?.Invoke();
    }
}
