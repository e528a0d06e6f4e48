/*
 * Unlike the other presenters shown, this one exposes startable and UI commands rather than
 * presenter actions, and group clicks carry an ExecutionId.
 */
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.MyData;

public interface ISyncWorkViewPresenter : IPagePresenter<ISyncWorkView>
{
    IStartableCommand OnInitialize { get; }

    IUICommand OnStarted { get; }

    IStartableCommand<ExecutionId> OnGroupClicked { get; }
}
