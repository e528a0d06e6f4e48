/*
 * Sets a numeric cell's value; the parameter is a nullable decimal, so null is accepted.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Numeric
{
    public interface IGridNumericCellMutator
    {
        void SetValue(decimal? value);
    }
}
