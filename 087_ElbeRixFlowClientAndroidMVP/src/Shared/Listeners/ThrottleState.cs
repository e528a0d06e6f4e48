using System;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Listeners
{
    /// <summary>
    /// Allows firing once more than fireDelay has passed since the last Fire. _lastFire starts at
    /// DateTime.MinValue, so the first call is allowed.
    /// </summary>
    public class ThrottleState : IThrottleState
    {
        private readonly TimeSpan _fireDelay;

        private DateTime _lastFire;

        public ThrottleState(TimeSpan fireDelay)
        {
            _fireDelay = fireDelay;
        }

        public bool CanFire() => (DateTime.Now - _lastFire) > _fireDelay;
        public void Fire() => _lastFire = DateTime.Now;
    }
}
