/*
 * Reads a static cell's title and text.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Computed
{
    public interface IGridStaticCellQuerist
    {
        string Title();
        string Text();
    }
}
