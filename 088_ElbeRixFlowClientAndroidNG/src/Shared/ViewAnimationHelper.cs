/*
 * Alpha fade extensions; the animation changes only how the view is drawn and leaves its
 * Visibility untouched.
 */
using Android.Views;
using Android.Views.Animations;

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    public static class ViewAnimationHelper
    {
        public static void FadeIn(this View view, long duration = 300)
        {
            var animation = new AlphaAnimation(0, 1) { Duration = duration };
            view.StartAnimation(animation);
        }

        /// <summary>
        /// Has no default duration, unlike FadeIn with its 300 ms.
        /// </summary>
        public static void FadeOut(this View view, long duration)
        {
            var animation = new AlphaAnimation(1, 0) { Duration = duration };
            view.StartAnimation(animation);
        }
    }
}
