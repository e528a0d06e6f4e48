using Android.Animation;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Listeners
{
    /// <summary>
    /// Runs an Action when an animator finishes, after the base adapter's handling. Android also
    /// reports the end after a cancellation.
    /// </summary>
    class AnimationCompletedListener : AnimatorListenerAdapter
    {
        private readonly System.Action _action;

        public AnimationCompletedListener(System.Action action)
        {
            _action = action;
        }

        public override void OnAnimationEnd(Animator animation)
        {
            base.OnAnimationEnd(animation);
            _action();
        }
    }
}
