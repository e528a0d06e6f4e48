/*
 * Callbacks for a bottom sheet being shown or hidden, and for its slide progress as a float.
 */
#nullable enable

namespace ElbeRix.Flow.Client.Android.NG.Execution
{
    public interface IBottomSheetCallback
    {
        void OnShown();
        void OnHidden();
        void OnSlide(float openDrawerPercentage);
    }
}
