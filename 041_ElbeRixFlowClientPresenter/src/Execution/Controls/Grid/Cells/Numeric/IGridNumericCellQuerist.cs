/*
 * Reads a numeric cell's title, its nullable decimal value and editability.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Numeric
{
    public interface IGridNumericCellQuerist
    {
        string Title();
        decimal? Value();
        bool IsEditable();
    }
}
