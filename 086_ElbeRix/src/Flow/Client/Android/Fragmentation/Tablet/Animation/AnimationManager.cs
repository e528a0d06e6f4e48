using System;
using System.Collections.Generic;
using Android.Animation;
using Android.Views;
using Android.Views.Animations;

namespace ElbeRix.Flow.Client.Android.Fragmentation.Tablet.Animation
{
	/// <summary>
	/// A new AnimatorSet is created for every pane animation; the end handler is moved to it
	/// and removed from the current set in Destroy.
	/// </summary>
	public class AnimationManager
	{
		private const long ANIMATION_DURATION = 350;
        
		private AnimatorSet animatorSet;

        public static ITimeInterpolator InInterpolator
        {
            get
            {
                // A new interpolator is returned on every read rather than a shared one.
                return new DecelerateInterpolator();
            }
		}

        private EventHandler animationEnded;

		public AnimationManager(EventHandler animationEnded)
		{
            this.animationEnded = animationEnded;

            animatorSet = new AnimatorSet();
            animatorSet.AnimationEnd += this.animationEnded;
		}

		public void WidthAnimation(View left, int fromLeftPixels, int toLeftPixels, View right, int fromRightPixels, int toRightPixels)
		{
			// get the current widths
			var leftLayoutParams = left.LayoutParameters;
			var rightLayoutParams = right.LayoutParameters;

			// create the animations
			var leftAnimator = ValueAnimator.OfObject(new IntEvaluator(), fromLeftPixels, toLeftPixels);
			// Writing Width only changes the shared LayoutParams object, so RequestLayout is
			// needed on each frame to redraw the pane.
			leftAnimator.Update += (s, e) => {
				leftLayoutParams.Width = (int)leftAnimator.AnimatedValue;
				left.RequestLayout();
            };

			var rightAnimator = ValueAnimator.OfObject(new IntEvaluator(), fromRightPixels, toRightPixels);
			rightAnimator.Update += (s, e) => {
				rightLayoutParams.Width = (int)rightAnimator.AnimatedValue;
				right.RequestLayout();
			};

			// set up the animation
			animatorSet.AnimationEnd -= animationEnded;
			animatorSet = new AnimatorSet();
			animatorSet.AnimationEnd += animationEnded;
			animatorSet.SetDuration(ANIMATION_DURATION);
			// Each call uses a fresh set, so only these animators play; EndPendingAnimation
			// should run before a new width animation starts.
			this.animatorSet.PlayTogether(new List<Animator> { leftAnimator, rightAnimator });

			this.animatorSet.SetInterpolator(InInterpolator);

			// kick it off
			this.animatorSet.Start();
		}

        internal void Destroy()
        {
            animatorSet.AnimationEnd -= animationEnded;
        }

        internal void EndPendingAnimation()
        {
            if (animatorSet != null 
                && animatorSet.IsRunning)
            {
                // End jumps straight to the final values, so panes snap to their target widths and
                // AnimationEnd still fires.
                animatorSet?.End();
            }
        }
    }
}
