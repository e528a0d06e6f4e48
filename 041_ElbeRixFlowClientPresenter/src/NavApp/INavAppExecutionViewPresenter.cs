/*
 * Presenter actions that a NavApp execution view raises: initialize, start and back, layout
 * evaluation for a viewport, scroll-extension requests for a container id, and user interactions.
 */
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

namespace ElbeRix.Flow.Client.Presenter.NavApp;

public interface INavAppExecutionViewPresenter : IPagePresenter<INavAppExecutionView>
{
    IPresenterAction OnInitialize { get; }
    IPresenterAction OnStarted { get; }
    IPresenterAction OnBack { get; }
    IPresenterAction<NavAppViewport> OnEvaluateLayout { get; }
    IPresenterAction<NavAppElementId> OnRequestScrollableExtension { get; }
    IPresenterAction<NavAppInteraction> OnInteraction { get; }
}
