/*
 * Reads a checkbox cell's title, checked state and editability.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Checkbox
{
    public interface IGridCheckboxCellQuerist
    {
        string Title();
        bool IsChecked();
        bool IsEditable();
    }
}
