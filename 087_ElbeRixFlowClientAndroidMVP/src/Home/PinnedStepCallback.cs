/*
 * Bottom sheet callback that forwards the slide value to IBottomSheetCallback and reduces state
 * changes to shown and hidden.
 */
using Android.Content;
using Android.Util;
using AndroidX.Core.Widget;
using Google.Android.Material.BottomSheet;
using Android.Views;
using Android.Widget;

namespace ElbeRix.Flow.Client.Android.MVP.Home
{
    public class PinnedStepCallback : BottomSheetBehavior.BottomSheetCallback
    {
        readonly IBottomSheetCallback _bottomSheetCallback;

        public PinnedStepCallback(IBottomSheetCallback bottomSheetCallback)
        {
            _bottomSheetCallback = bottomSheetCallback;
        }

        public override void OnSlide(View bottomSheet, float newState) => _bottomSheetCallback.OnSlide(newState);

        public override void OnStateChanged(View bottomSheet, int newState)
        {
            // Expanded counts as shown, and collapsed or hidden counts as hidden; other states,
            // such as dragging or settling, are ignored.
            if (newState == BottomSheetBehavior.StateExpanded) _bottomSheetCallback.OnShown();
            else if (newState == BottomSheetBehavior.StateCollapsed || newState == BottomSheetBehavior.StateHidden) _bottomSheetCallback.OnHidden();
        }
    }
}
