/*
 * Reads a text cell's title, editability and string value.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Text
{
    public interface IGridTextCellQuerist
    {
        string Title();
        bool IsEditable();
        string Value();
    }
}
