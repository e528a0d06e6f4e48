/*
 * Presenter contract for the grid button bar, bound to IGridIndividualButtonView, exposing three
 * parameterless startable commands for add, delete and show more.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Individualized
{
   
    public interface IGridIndividualButtonPresenter : IControlPresenter<IGridIndividualButtonView>
    {
        Shared.IStartableCommand OnAddRow { get; }
        Shared.IStartableCommand OnDeleteRow { get; }
        Shared.IStartableCommand OnShowMore { get; }
    }
}
