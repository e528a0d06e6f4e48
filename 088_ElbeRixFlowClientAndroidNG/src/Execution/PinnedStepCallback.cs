/*
 * Adapts Material bottom sheet callbacks to IBottomSheetCallback. Slide values are passed straight
 * through. The expanded state reports shown, and hidden or collapsed both report hidden; any other
 * state is ignored.
 */
using Android.Views;
using Google.Android.Material.BottomSheet;

namespace ElbeRix.Flow.Client.Android.NG.Execution;

public class PinnedStepCallback : BottomSheetBehavior.BottomSheetCallback
{
	private readonly IBottomSheetCallback _bottomSheetCallback;

	public PinnedStepCallback(IBottomSheetCallback bottomSheetCallback)
	{
		_bottomSheetCallback = bottomSheetCallback;
	}

	public override void OnSlide(View bottomSheet, float newState)
	{
		_bottomSheetCallback.OnSlide(newState);
	}

	public override void OnStateChanged(View bottomSheet, int newState)
	{
		switch (newState)
		{
			case BottomSheetBehavior.StateExpanded:
				_bottomSheetCallback.OnShown();
				break;
			case BottomSheetBehavior.StateHidden:
			case BottomSheetBehavior.StateCollapsed:
				_bottomSheetCallback.OnHidden();
				break;
		}
	}
}
