/*
 * Names what a grid detail offers: nothing, deletion or creation, with None as the default value
 * 0.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail.Adapter
{
    public enum GridDetailOption
    {
        None,
        Delete,
        Create
    }
}
