/*
 * Sets a text cell's value from a string.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Text
{
    public interface IGridTextCellMutator
    {
        void SetValue(string value);
    }
}
