/*
 * Exposes one startable command for adding a row from the empty-grid placeholder.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Empty
{
    public interface IGridEmptyPresenter : IControlPresenter<IGridEmptyView>
    {
        IStartableCommand OnAdd { get; }
    }
}
