/*
 * Shows a progress overlay over a given ViewGroup with fade animations, serving as a load mask.
 * The overlay view is inflated and stored on the first Show, so later calls find it in
 * _overlayView. It stays Gone until the delayed fade-in actually starts. While showing, it takes
 * focus, absorbs clicks and consumes key events. Hide fades it out and sets it back to Gone.
 */
using Android.Views;
using Android.Views.Animations;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;
using Animation = Android.Views.Animations.Animation;

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    public class DialogFragmentProgressOverlay : ILoadMask
    {
        private readonly LayoutInflater _inflater;
        private readonly ViewGroup _view;
        /// <summary>
        /// Fade length and fade-in start delay, in milliseconds; the setters reject negatives and
        /// apply from the next Show or Hide.
        /// </summary>
        private int _duration = 500;
        private int _delay;
        private IMaybe<View> _overlayView = Actually.No<View>();

        public DialogFragmentProgressOverlay(LayoutInflater inflater, ViewGroup view, int delay = 0)
        {
            _inflater = inflater;
            _inflater = inflater;
            _view = view;
            _delay = delay;
        }

        public bool IsShowing { get; private set; } = false;

        public void SetDelay(int delay)
        {
            if (delay < 0) throw new ProgrammerSanityException("You cannot pass a value under 0!");

            _delay = delay;
        }

        public void SetDuration(int duration)
        {
            if (duration < 0) throw new ProgrammerSanityException("You cannot pass a value under 0!");

            _duration = duration;
        }

        public void Show()
        {
            if (IsShowing) return;

            var view = _overlayView.Otherwise(InflateAndAdd);

            var fadeIn = new AlphaAnimation(0f, 1f) { Duration = _duration, StartOffset = _delay };
            fadeIn.AnimationStart += FadeIn_AnimationStart;

            _overlayView = Actually.Yes(view);
            view.StartAnimation(fadeIn);
            // IsShowing is set before the delayed animation begins, and the start handler checks
            // it, so a Hide within the delay keeps the view from becoming visible.
            IsShowing = true;
        }

        private void FadeIn_AnimationStart(object? sender, Animation.AnimationStartEventArgs e)
        {
            _overlayView.IfSome(view =>
            {
                if (!IsShowing) return;

                view.Visibility = ViewStates.Visible;
                view.Clickable = true; 
                view.RequestFocus();
            });
        }

        private View InflateAndAdd()
        {
            var view = _inflater.Inflate(Resource.Layout.ProgressOverlay, null);

            view.Visibility = ViewStates.Gone;
            _view.AddView(view);
            // A high Z keeps the overlay drawn above its sibling views.
            view.SetZ(1000);
            view.SetOnKeyListener(new KeyPressListener(KeyPressed));

            return view;
        }

        /// <summary>
        /// Returning IsShowing consumes key presses only while the overlay is shown.
        /// </summary>
        private bool KeyPressed(View arg1, Keycode arg2, KeyEvent arg3) => IsShowing;

        public void Hide()
        {
            if (!IsShowing) return;

            var fadeOut = new AlphaAnimation(1f, 0f) { Duration = _duration };
            _overlayView.IfSome(view => {
                fadeOut.AnimationEnd += (a, args) => view.Visibility = ViewStates.Gone;
                view.StartAnimation(fadeOut);
            });

            IsShowing = false;
        }
    }
}
