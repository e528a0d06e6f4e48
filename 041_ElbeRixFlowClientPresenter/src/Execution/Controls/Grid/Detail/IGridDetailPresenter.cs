/*
 * Detail page commands: initialize, move next or previous, delete and accept; delete is the only
 * one taking an argument, an IDialogViewer.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail
{
    public interface IGridDetailPresenter : IPagePresenter<IGridDetailView>
    {
        IStartableCommand OnInitialize { get; }
        IStartableCommand OnMoveNext { get; }
        IStartableCommand OnMovePrevious { get; }
        IStartableCommand<IDialogViewer> OnDelete { get; }
        IStartableCommand OnAccept { get; }
    }
}
