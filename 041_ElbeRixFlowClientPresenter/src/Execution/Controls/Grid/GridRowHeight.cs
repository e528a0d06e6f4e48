/*
 * Row height choice for a grid, with Small as the default value 0.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid
{
    public enum GridRowHeight
    {
        Small,
        Medium,
        Large
    }
}
