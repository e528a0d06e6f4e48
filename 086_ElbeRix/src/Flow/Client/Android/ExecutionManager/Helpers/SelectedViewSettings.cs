/*
 * Wraps a single SelectedView value in a mutable settings object.
 */
namespace ElbeRix.Flow.Client.Android.ExecutionManager.Helpers
{
    public class SelectedViewSettings
    {
        public SelectedView SelectedView { get; set; }
    }
}
