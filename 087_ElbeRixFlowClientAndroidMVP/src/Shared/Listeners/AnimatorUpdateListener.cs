using Android.Animation;
using Object = Java.Lang.Object;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Listeners
{
    /// <summary>
    /// Runs an Action on every animation frame update. The animator is not passed on, so the action
    /// must read any values from elsewhere.
    /// </summary>
    public class AnimatorUpdateListener : Object, ValueAnimator.IAnimatorUpdateListener
    {
        private readonly System.Action _action;

        public AnimatorUpdateListener(System.Action action)
        {
            _action = action;
        }

        public void OnAnimationUpdate(ValueAnimator animation)
        {
            _action();
        }
    }
}
