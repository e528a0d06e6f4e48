/*
 * Presenter contract for one grid column header, bound to IGridIndividualColumnView, exposing a
 * sort command.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Individualized
{

   
    public interface IGridIndividualColumnPresenter : IControlPresenter<IGridIndividualColumnView>
    {
        Shared.IStartableCommand OnSortColumn { get; }
    }
}
