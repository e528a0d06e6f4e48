/*
 * Presenter contract for one grid cell, bound to IGridIndividualCellView, with one parameterless
 * selection command.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Individualized
{
   
    public interface IGridIndividualCellPresenter : IControlPresenter<IGridIndividualCellView>
    {
        Shared.IStartableCommand OnCellSelected { get; }
    }
}
