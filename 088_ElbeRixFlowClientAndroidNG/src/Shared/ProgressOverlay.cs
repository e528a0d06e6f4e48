/*
 * Shows a full-screen overlay over an activity while work is in progress. It fades in after an
 * optional delay and fades out again on Hide. The overlay view is inflated and added on the first
 * Show and reused afterwards. IsShowing is checked everywhere: Show and Hide return early when it
 * already has the target value, the fade-in reveals the view only if Show has not been undone, and
 * keys are consumed only while it is true.
 */
using Android.Views.Animations;
using Android.Views;
using AndroidX.AppCompat.App;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    public class ProgressOverlay : ILoadMask
    {
        private readonly global::Android.App.Activity _activity;
        /// <summary>
        /// Milliseconds before the fade-in starts, used as its StartOffset; the fade-out has no
        /// delay.
        /// </summary>
        private int _delay;
        /// <summary>
        /// Length in milliseconds of both the fade-in and the fade-out.
        /// </summary>
        private int _duration = 500;
        private IMaybe<View> _overlayView = Actually.No<View>();

        public ProgressOverlay(global::Android.App.Activity activity, int delay = 0)
        {
            _activity = activity;
            _delay = delay;
        }

        public bool IsShowing { get; private set; } = false;

        public void SetDelay(int delay)
        {
            if (delay < 0)
                throw new ProgrammerSanityException("You cannot pass a value under 0!");
            _delay = delay;
        }

        public void SetDuration(int duration)
        {
            if (duration < 0)
                throw new ProgrammerSanityException("You cannot pass a value under 0!");
            _duration = duration;
        }

        public void Show()
        {
            if (IsShowing) return;
            var overlayView = _overlayView.Otherwise(InflateAndAdd);
            var fadeIn = new AlphaAnimation(0, 1);
            fadeIn.AnimationStart += FadeIn_AnimationStart;
            fadeIn.Duration = _duration;
            fadeIn.StartOffset = _delay;
            _overlayView = Actually.IfNotNull(overlayView);
            overlayView?.StartAnimation(fadeIn);
            IsShowing = true;
        }

        private void FadeIn_AnimationStart(object? sender, Animation.AnimationStartEventArgs e)
        {
            _overlayView.IfSome(view =>
            {
                // A Hide during the start delay has already cleared IsShowing, so the view stays
                // hidden.
                if (!IsShowing) return;
                view.Visibility = ViewStates.Visible;
                view.Clickable = true;
                view.RequestFocus();
            });
        }

        private View InflateAndAdd()
        {
            var view = _activity.LayoutInflater.Inflate(Resource.Layout.overlay, default);
            // Starts Gone, so during the delay touches still reach the screen beneath; it becomes
            // visible when the fade-in starts.
            view.Visibility = ViewStates.Gone;
            _activity.AddContentView(view, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                ViewGroup.LayoutParams.MatchParent));
            // Raises the overlay on the Z axis so it draws above the activity's other content.
            view.SetZ(1000);
            view.SetOnKeyListener(new KeyPressListener(KeyPressed));
            return view;
        }

        private bool KeyPressed(View? arg1, global::Android.Views.Keycode arg2, KeyEvent? arg3)
        {
            // Returning true consumes the key, so keys are blocked only while the overlay shows.
            return IsShowing;
        }

        public void Hide()
        {
            if (!IsShowing) return;
            var fadeOut = new AlphaAnimation(1, 0);
            fadeOut.Duration = _duration;
            _overlayView.IfSome(view =>
            {
                // The view stays until the fade-out ends and only then goes Gone.
                fadeOut.AnimationEnd += (_, _) => { view.Visibility = ViewStates.Gone; };
                view.StartAnimation(fadeOut);
            });
            IsShowing = false;
        }
    }
}
