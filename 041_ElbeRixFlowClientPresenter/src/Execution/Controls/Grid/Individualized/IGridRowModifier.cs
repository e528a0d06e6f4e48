/*
 * Row-level actions for individualized grids; only CellClicked names its target, by GridRowId.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Individualized
{
    public interface IGridRowModifier
    {
       void AddRow();
       void DeleteRows();
       void ShowMore();
       void CellClicked(GridRowId gridRowId);
    }
}
