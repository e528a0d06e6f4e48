/*
 * Width mode read by ExecutionFragment.SetDimension; Hidden keeps the full screen width.
 */
namespace ElbeRix.Flow.Client.Android.ExecutionManager.Helpers
{
    public enum SelectedView
    {
        HalfScreen,
        OneThird,
        Hidden,
    }
}
