/*
 * Starts simple alpha fades on a view over a duration in milliseconds. The animation only affects
 * drawing, so the view's own alpha and visibility stay as they were.
 */
using Android.Views.Animations;

namespace ElbeRix.Flow.Client.Android.MVP.Shared {
	public static class ViewAnimationHelper {
		
		public static void FadeIn(this global::Android.Views.View view, long duration) {
			var fadeIn = new AlphaAnimation(0.0f , 1.0f)
				{ Duration = duration };
			view.StartAnimation(fadeIn);
		}

		public static void FadeOut(this global::Android.Views.View view, long duration) {
			var fadeOut = new AlphaAnimation(1.0f, 0.0f)
				{ Duration = duration };
			view.StartAnimation(fadeOut);
		}

	}
}
