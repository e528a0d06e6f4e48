/*
 * Throttle check pair: CanFire returns whether firing is allowed, and Fire performs the firing.
 */
#nullable enable

namespace ElbeRix.Flow.Client.Android.NG.Shared.Listeners
{
    public interface IThrottleState
    {
        bool CanFire();
        void Fire();
    }
}
