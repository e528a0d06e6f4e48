/*
 * View contract for a row selection cell, given its selected flag and the grid's
 * GridSelectionMode.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Individualized
{
    public interface IGridIndividualSelectionCellView
    {
        void Initialize(bool isSelected, Execution.Controls.Grid.Table.GridSelectionMode gridSelectionMode);
    }
}
