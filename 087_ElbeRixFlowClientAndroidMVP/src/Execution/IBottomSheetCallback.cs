/*
 * Callbacks for a bottom sheet being shown, hidden or slid, with how far it is open.
 */
namespace ElbeRix.Flow.Client.Android.MVP.Execution
{
    public interface IBottomSheetCallback
    {
        void OnShown();
        void OnHidden();
        void OnSlide(float openDrawerPercentage);
    }
}
