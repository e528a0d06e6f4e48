/*
 * Page presenter of a subtask's errand list, with commands to initialize, open an errand, add one,
 * and remove one through a dialog viewer.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.ErrandList;

public interface ISubTaskErrandListPresenter : IPagePresenter<ISubTaskErrandListView>
{
    IStartableCommand OnInitialize { get; }
    IStartableCommand<Errand> OnOpenErrand { get; }
    IStartableCommand<IDialogViewer, Errand> OnRemoveErrand { get; }
    IStartableCommand OnAddErrand { get; }
}
