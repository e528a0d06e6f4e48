/*
 * Shows a full-screen progress overlay on top of an activity. The overlay view is inflated and
 * added to the content on the first show, then reused and switched between visible and gone.
 * Initialize applies the starting state without animation. SetVisible fades the overlay in after
 * the configured delay and fades it out on hide. IsShowing tracks the requested state, so a
 * repeated show or hide does nothing.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Execution;

public class TransitionProgressOverlay : ITransitionView
{
	#region Members

    private readonly Activity _activity;

    private readonly int _delay;
    
	private IMaybe<View> _overlayView = Actually.No<View>();
	
	#endregion
	
	#region Constructors

	public TransitionProgressOverlay(Activity activity, int delay)
	{
		_activity = activity;
		_delay = delay;
	}

	#endregion
	
	#region Properties

	public bool IsShowing { get; private set; }

	#endregion
	
	#region Methods

	public void Inject(ITransitionPresenter presenter)
	{
		presenter.OnInitialize.Start();
	}
	
	private void Show(bool animate)
    {
        if (IsShowing) return;

        try
        {
	        // The view is inflated and added only on the first show; later shows reuse the stored
	        // view.
	        var overlay = _overlayView.Otherwise(InflateAndAdd);
	        _overlayView = overlay.IfNotNull();

	        if (animate)
	        {
		        // The fade-in is posted to the main looper after _delay milliseconds. It rechecks
		        // IsShowing, so a Hide during the delay stops it from appearing.
		        new global::Android.OS.Handler(global::Android.OS.Looper.MainLooper!).PostDelayed(() =>
		        {
					if (!IsShowing) return;

					var fadeIn = new AlphaAnimation(0f, 1f) { Duration = 500L };
					overlay.Visibility = ViewStates.Visible;
					overlay.Clickable = true;
					overlay.RequestFocus();
					overlay.StartAnimation(fadeIn);
				}, _delay);
	        }
	        else
	        {
		        // Without animation the overlay becomes visible, clickable and focused at once.
		        overlay.Alpha = 1f;
		        overlay.Visibility = ViewStates.Visible;
		        overlay.Clickable = true;
		        overlay.RequestFocus();
	        }

	        IsShowing = true;
        }
        catch
        {
	        // Any failure while inflating or showing leaves the overlay marked as not showing, so
	        // a later call can try again.
	        IsShowing = false;
        }
    }

    private void UpdateMessage(IMaybe<string?> message)
    {
        _overlayView.IfSome(view =>
        {
	        using var progressOverlayText = view.FindViewById<TextView>(Resource.Id.progressOverlayText);
	        progressOverlayText.Text = message.Otherwise(string.Empty);
	        // An empty or missing message hides the text view instead of leaving a blank line.
	        progressOverlayText.Visibility = string.IsNullOrEmpty(message.Otherwise(string.Empty)) ? ViewStates.Gone : ViewStates.Visible;
        });
    }

    private void UpdatePreviousMessages(IReadOnlyList<string?> messages)
    {
    }
    
    private View InflateAndAdd()
    {
	    var overlay = _activity.LayoutInflater.Inflate(Resource.Layout.view_transition_progress, null);
	    overlay.Visibility = ViewStates.Gone;
	    _activity.AddContentView(overlay, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
	    return overlay;
    }

    private void Hide()
    {
	    if (!IsShowing) return;

	    var fadeOut = new AlphaAnimation(1f, 0f) { Duration = 500L };

	    _overlayView.IfSome(view =>
	    {
		    // The view becomes gone only when the 500 ms fade-out ends, so it stays visible while
		    // the animation plays.
		    fadeOut.AnimationEnd += (_, _) => view.Visibility = ViewStates.Gone;
		    view.StartAnimation(fadeOut);
	    });

	    // Cleared immediately, so a pending delayed fade-in sees it and does nothing.
	    IsShowing = false;
    }
	
	#endregion
	
	#region Shared Methods

	public void Initialize(bool visible, IMaybe<string> currentProgressMessage,
		IReadOnlyList<string> previousProgressMessages)
	{
		// The starting visibility is applied without animation, so it ignores the delay.
		SetVisible(visible, false);
        Update(currentProgressMessage, previousProgressMessages);
	}

	public void Update(IMaybe<string> currentProgressMessage, IReadOnlyList<string> previousProgressMessages)
	{
		UpdateMessage(currentProgressMessage);
		UpdatePreviousMessages(previousProgressMessages);
	}

	public void SetVisible(bool visible)
	{
		SetVisible(visible, true);
	}

	private void SetVisible(bool visible, bool animate)
	{
		if (visible)
		{
			Show(animate);
		}
		else
		{
			Hide();
		}
	}
	
	#endregion
}
