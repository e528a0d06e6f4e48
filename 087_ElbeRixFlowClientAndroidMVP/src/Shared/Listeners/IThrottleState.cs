/*
 * Throttling state: CanFire asks whether an action may run, and Fire marks an action as fired.
 */
namespace ElbeRix.Flow.Client.Android.MVP.Shared.Listeners
{
    public interface IThrottleState
    {
        bool CanFire();

        void Fire();
    }
}
