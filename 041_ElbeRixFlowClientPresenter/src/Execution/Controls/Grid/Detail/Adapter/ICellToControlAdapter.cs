/*
 * Feeds a grid cell presenter into a control through Inject; the constraint ties the presenter
 * type to the view type it serves.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail.Adapter
{
    public interface ICellToControlAdapter<in TPresenter, in TView> where TPresenter : IGridCellPresenter<TView>
    {
        void Inject(TPresenter presenter);
    }
}
