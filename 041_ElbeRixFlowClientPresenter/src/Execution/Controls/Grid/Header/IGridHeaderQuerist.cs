/*
 * Reads a grid header's title, view mode, search filter and scanning support.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Header
{
    public interface IGridHeaderQuerist
    {
        string Title();
        GridViewMode ViewMode();
        string SearchFilter();
        bool SupportsScanning();
    }
}
