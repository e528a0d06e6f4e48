/*
 * Receives a numeric cell's title and nullable value in one Initialize call.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Numeric
{
    public interface IGridNumericCellView
    {
        void Initialize(string title, decimal? value);
    }
}
