/*
 * Supplies the id for a new row, the grid instance id and whether adding is allowed.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Empty
{
    public interface IGridEmptyQuerist
    {
        GridRowId NewRowId();
        GridInstanceId InstanceId();
        bool AllowAdd();
    }
}
