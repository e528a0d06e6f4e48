/*
 * Shows and hides a full-screen overlay on the activity while a page transition runs, driven by
 * the presenter through Initialize, Update and SetVisible. The overlay view is inflated and added
 * to the activity on the first show and reused afterwards. IsShowing tracks the requested state
 * rather than what is on screen: it becomes true as soon as Show runs, even while a delayed
 * fade-in is pending, and false as soon as Hide starts its fade-out.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util;
using ElbeRix.Framework.Util;
using static ElbeRix.Framework.Util.Actually;

namespace ElbeRix.Flow.Client.Android.MVP.Execution
{
    /// <summary>
    /// An overlay shown when a transition is made from one page to another.
    /// </summary>
    public class TransitionProgressOverlay : ITransitionView
    {
        private readonly Activity _activity;
        private readonly int _delay;
        private IMaybe<View> _overlayView = No<View>();

        public TransitionProgressOverlay(Activity activity, int delay)
        {
            _activity = activity;
            _delay = delay;
        }

        public bool IsShowing { get; private set; }

        /// <summary>
        /// The presenter is not kept; Initialize, Update and SetVisible are the only ways state
        /// reaches this overlay.
        /// </summary>
        public void Inject(ITransitionPresenter presenter) => presenter.OnInitialize.Start();

        private void Show(bool animate)
        {
            if (IsShowing)
                return;

            try
            {
                // Reuses the overlay if one was made; otherwise a new one is inflated and added,
                // then stored so later calls reuse it.
                var overlay = _overlayView.Otherwise(InflateAndAdd);
                _overlayView = Yes(overlay);

                if (animate)
                {
                    // Handler() binds to the calling thread's looper, so Show must run on a looper
                    // thread such as the UI thread. The 500 ms fade-in starts only after _delay
                    // milliseconds, and it is skipped if Hide ran in the meantime.
                    new Handler().PostDelayed(() =>
                    {
                        if (!IsShowing)
                            return;

                        var fadeIn = new AlphaAnimation(0, 1) { Duration = 500 };

                        overlay.Visibility = ViewStates.Visible;
                        overlay.Clickable = true;
                        overlay.RequestFocus();

                        overlay.StartAnimation(fadeIn);
                    }, _delay);
                }
                else
                {
                    overlay.Alpha = 1;
                    overlay.Visibility = ViewStates.Visible;
                    overlay.Clickable = true;
                    overlay.RequestFocus();
                }

                IsShowing = true;
            }
            catch (Exception)
            {
                // Any failure while inflating or showing leaves IsShowing false, so the next Show
                // tries again.
                IsShowing = false;
            }
        }

        private void UpdateMessage(IMaybe<string> message) =>
            _overlayView.IfSome(view =>
            {
                using (var messageTextView = view.FindViewById<TextView>(Resource.Id.transitionLoadingText))
                {
                    messageTextView.Text = message.Otherwise(string.Empty);
                    // An absent or empty message hides the text view entirely rather than leaving
                    // a blank line.
                    messageTextView.Visibility = !string.IsNullOrEmpty(message.Otherwise(string.Empty)) ? ViewStates.Visible : ViewStates.Gone;
                }
            });

        private void UpdatePreviousMessages(IReadOnlyList<string> a)
        {
            // Don't show previous messages (for now).
        }

        private View InflateAndAdd()
        {
            var view = _activity.LayoutInflater.Inflate(Resource.Layout.TransitionProgressOverlay, null);
            // Starts hidden, so the first Show decides when and how it appears.
            view.Visibility = ViewStates.Gone;
            _activity.AddContentView(view, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
            return view;
        }

        private void Hide()
        {
            if (!IsShowing)
                return;

            var fadeOut = new AlphaAnimation(1, 0) { Duration = 500 };
            _overlayView.IfSome(view =>
            {
                // The view is set to Gone only when the fade-out ends, so it stays visible while
                // fading.
                fadeOut.AnimationEnd += (a, args) => view.Visibility = ViewStates.Gone;
                view.StartAnimation(fadeOut);
            });

            IsShowing = false;
        }

        public void Initialize(bool visible, IMaybe<string> currentProgressMessage, IReadOnlyList<string> previousProgressMessages)
        {
            // Visibility is set first and without animation, so when visible is true the overlay
            // exists before the message is applied. UpdateMessage does nothing while no overlay
            // has been inflated.
            SetVisible(visible, false);
            Update(currentProgressMessage, previousProgressMessages);
        }

        public void Update(IMaybe<string> currentProgressMessage, IReadOnlyList<string> previousProgressMessages)
        {
            UpdateMessage(currentProgressMessage);
            UpdatePreviousMessages(previousProgressMessages);
        }

        /// <summary>
        /// Visibility changes from the presenter always animate; only Initialize shows the overlay
        /// at once, with no delay or fade.
        /// </summary>
        public void SetVisible(bool visible) => SetVisible(visible, true);

        private void SetVisible(bool visible, bool animate)
        {
            if (visible)
                Show(animate);
            else
                Hide();
        }
    }
}
