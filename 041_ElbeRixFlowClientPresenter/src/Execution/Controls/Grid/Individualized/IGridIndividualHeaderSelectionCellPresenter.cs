/*
 * Presenter contract for the header selection cell; its OnSelectionChanged command carries a bool
 * argument from the view.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Individualized
{
   
    public interface IGridIndividualHeaderSelectionCellPresenter : IControlPresenter<IGridIndividualHeaderSelectionCellView>
    {
        Shared.IStartableCommand<bool> OnSelectionChanged { get; }
    }
}
