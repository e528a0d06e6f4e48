/*
 * Receives a checkbox cell's title and checked state in one Initialize call.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Checkbox
{
    public interface IGridCheckboxCellView
    {
        void Initialize(string title, bool isChecked);
    }
}
