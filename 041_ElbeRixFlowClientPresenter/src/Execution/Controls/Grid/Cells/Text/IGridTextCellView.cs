/*
 * Receives a text cell's title and value in one Initialize call.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Text
{
    public interface IGridTextCellView
    {
        void Initialize(string title, string value);
    }
}
