/*
 * Full-screen loading mask. The first Show inflates an overlay layout, adds it over the activity
 * content and keeps it for later calls. Show and Hide fade the overlay in and out with alpha
 * animations, and IsShowing makes repeated calls do nothing. The overlay becomes visible and
 * clickable only when the fade-in actually starts, after the delay. That start handler checks
 * IsShowing, so a Hide before then keeps the overlay from appearing.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Views.Animations;
using ElbeRix.Flow.Client.Android.MVP.Shared.Listeners;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Android.MVP.Shared {
    public class ProgressOverlay : ILoadMask {
        private readonly Activity _activity;
        private int _delay;
        private IMaybe<View> _overlayView = Actually.No<View>();
        /// <summary>
        /// Fade length in milliseconds for both directions.
        /// </summary>
        private int _duration = 500;

        public ProgressOverlay(Activity activity, int delay = 0) {
            _activity = activity;
            _delay = delay;
        }

        public bool IsShowing { get; private set; }

        public void SetDelay(int delay) {
            if (delay < 0) throw new ProgrammerSanityException("You cannot pass a value under 0!");
            _delay = delay;
        }

        public void SetDuration(int duration) {
            if (duration < 0) throw new ProgrammerSanityException("You cannot pass a value under 0!");
            _duration = duration;
        }

        public void Show() {
            if (IsShowing) return;

            // InflateAndAdd runs only when no overlay view is kept yet; later calls reuse the same
            // view.
            var overlay = _overlayView.Otherwise(InflateAndAdd);
            // StartOffset postpones the fade-in. For example, a delay of 300 with a duration of
            // 500 shows the overlay 300 ms after Show and fully opaque at 800 ms.
            var fadeIn = new AlphaAnimation(0f, 1f) {Duration = _duration, StartOffset = _delay};

            fadeIn.AnimationStart += FadeIn_AnimationStart;

            _overlayView = Actually.Yes(overlay);
            overlay.StartAnimation(fadeIn);
            IsShowing = true;
        }

        private void FadeIn_AnimationStart(object sender, Animation.AnimationStartEventArgs e) {
            _overlayView.IfSome(view => {
                if (!IsShowing) return; // We have been closed before opening animation was finished
                view.Visibility = ViewStates.Visible;
                view.Clickable = true;
                view.RequestFocus();
            });
        }

        private View InflateAndAdd() {
            var overlay = _activity.LayoutInflater.Inflate(Resource.Layout.ProgressOverlay, null);
            overlay.Visibility = ViewStates.Gone;
            _activity.AddContentView(overlay, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
            // A Z of 1000 draws the overlay above the other content views.
            overlay.SetZ(1000f);
            overlay.SetOnKeyListener(new KeyPressListener(KeyPressed));
            return overlay;
        }

        /// <summary>
        /// Returning true while showing consumes key events, so they do not reach the screen
        /// underneath.
        /// </summary>
        private bool KeyPressed(View arg1, Keycode arg2, KeyEvent arg3) => IsShowing;

        public void Hide() {
            if (!IsShowing) return;
            
            var fadeOut = new AlphaAnimation(1f, 0f) {Duration = _duration};
            _overlayView.IfSome(view => {
                // The overlay is set to Gone only after the fade-out ends, so it stays on screen
                // while fading.
                fadeOut.AnimationEnd += (a, args) => view.Visibility = ViewStates.Gone;
                view.StartAnimation(fadeOut);
            });
            IsShowing = false;
        }
    }
}
