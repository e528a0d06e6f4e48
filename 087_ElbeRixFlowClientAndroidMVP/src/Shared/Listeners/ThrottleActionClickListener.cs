using Android.Views;
using Object = Java.Lang.Object;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Listeners
{
    /// <summary>
    /// Ignores clicks that the shared throttle state refuses, so rapid taps run the action at most
    /// once per allowed window.
    /// </summary>
    public class ThrottleActionClickListener : Object, View.IOnClickListener
    {
        private readonly IThrottleState _throttleState;
        private readonly System.Action _onClickEvent;

        public ThrottleActionClickListener(System.Action onClickEvent, IThrottleState throttleState)
        {
            _throttleState = throttleState;
            _onClickEvent = onClickEvent;
        }

        public void OnClick(View v)
        {
            if (_throttleState.CanFire())
            {
                // The fire is recorded before the action runs, so later clicks are throttled even
                // if the action throws.
                _throttleState.Fire();
                _onClickEvent?.Invoke();
            }
        }
    }
}
