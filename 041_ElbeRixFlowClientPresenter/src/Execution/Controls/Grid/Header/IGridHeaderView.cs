/*
 * Initialize takes title, view mode, filter, busy state and camera scan support; the updates later
 * change only the view mode or the busy state.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Header
{
    public interface IGridHeaderView
    {
        void Initialize(string title, GridViewMode viewMode, string filter, bool isBusy, bool supportCameraScan);
        void UpdateViewMode(GridViewMode viewMode);
        void UpdateBusyness(bool isBusy);
    }
}
