/*
 * Sort direction of a grid column, with None as the default value 0.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid
{
    public enum GridColumnSortMode
    {
        None,
        Ascending,
        Descending
    }
}
