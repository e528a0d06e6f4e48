/*
 * Presenter contract for a per-row selection cell, bound to IGridIndividualSelectionCellView;
 * OnChangeSelectedState takes a bool argument.
 */
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Individualized
{
   
    public interface IGridIndividualSelectionCellPresenter : IControlPresenter<IGridIndividualSelectionCellView>
    {
        Shared.IStartableCommand<bool> OnChangeSelectedState { get; }
    }
}
