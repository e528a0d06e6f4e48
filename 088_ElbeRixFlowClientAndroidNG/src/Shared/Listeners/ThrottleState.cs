/*
 * Allows a fire only when strictly more than the delay has passed since the last one, and starting
 * at DateTime.MinValue lets the first check pass. With a 500 ms delay, a check exactly 500 ms
 * after a fire is refused.
 */
using System;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Listeners;

public class ThrottleState : IThrottleState
{
    private readonly TimeSpan _fireDelay;
    private DateTime _lastFire = DateTime.MinValue;

    public ThrottleState(TimeSpan fireDelay)
    {
        _fireDelay = fireDelay;
    }

    public bool CanFire()
    {
        return DateTime.Now - _lastFire > _fireDelay;
    }

    public void Fire()
    {
        _lastFire = DateTime.Now;
    }
}
