/*
 * Connects a NavApp execution page to its mutator, querist, dialog and string services. Each
 * public action wraps a private handler created in the constructor. The async handlers await a
 * service result, post view updates through View.Post on success, and send failures to
 * HandleError. Any error ends in a localized dialog whose command calls Back, which moves the view
 * to its previous page. Only OnStarted carries the load-mask policy, so only the start-info fetch
 * reports busyness to the view.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;
using ElbeRix.Flow.Client.Presenter.Execution;
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.NavApp;

public class NavAppExecutionViewPresenter : PagePresenter<INavAppExecutionView>, INavAppExecutionViewPresenter
{
    public IPresenterAction OnInitialize { get; }

    public IPresenterAction OnStarted { get; }

    public IPresenterAction OnBack { get; }

    public IPresenterAction<NavAppViewport> OnEvaluateLayout { get; }

    public IPresenterAction<NavAppElementId> OnRequestScrollableExtension { get; }

    public IPresenterAction<NavAppInteraction> OnInteraction { get; }

    /// <summary>
    /// The mutator handles layout evaluation, scroll extension and toggle state, and the querist
    /// supplies start info.
    /// </summary>
    private readonly INavAppExecutionViewMutator _mutator;
    private readonly INavAppExecutionViewQuerist _querist;
    private readonly IDialogViewer _dialogViewer;
    private readonly ITranslatedStringsResolver _translatedStringsResolver;

    public NavAppExecutionViewPresenter(
    IUIThreadRunner uiThreadRunner, INavAppExecutionViewMutator mutator,
    INavAppExecutionViewQuerist querist, IDialogViewer dialogViewer,
    ITranslatedStringsResolver translatedStringsResolver,
    PresenterActionFactory presenterActionFactory)
    : base(uiThreadRunner, presenterActionFactory)
    {
        _mutator = mutator;
        _querist = querist;
        _dialogViewer = dialogViewer;
        _translatedStringsResolver = translatedStringsResolver;

        // Each busyness status from the policy is posted to the view; because only OnStarted gets
        // this policy, the other actions never toggle the load mask.
        var loadMaskPolicy = new LoadMaskPresenterActionPolicy(status =>
        {
            View.Post(v => v.SetBusyness(status));
        });

        OnInitialize = CreateAction(Initialize);
        OnStarted = CreateAction(Started, loadMaskPolicy);
        OnBack = CreateAction(Back);
        OnEvaluateLayout = CreateAction<NavAppViewport>(EvaluateLayout);
        OnRequestScrollableExtension = CreateAction<NavAppElementId>(RequestScrollableExtension);
        OnInteraction = CreateAction<NavAppInteraction>(Interact);
    }

    private void Initialize()
    {
        View.Post(view => view.Initialize());
    }

    /// <summary>
    /// On success the app title and banner colour go to the view in a single Started call.
    /// </summary>
    private async Task Started()
    {
        (await _querist.GetStartInfo()).Handle(
        Success: startInfo =>
        {
            View.Post(v =>
            v.Started(startInfo.AppTitle, startInfo.BannerColor)
            );
        },
        Failure: HandleError
        );
    }

    /// <summary>
    /// The viewport's width and height are passed separately, and the evaluated root element is
    /// handed to the view on success.
    /// </summary>
    private async Task EvaluateLayout(NavAppViewport viewport)
    {
        (await _mutator.EvaluateLayoutElements(viewport.Width, viewport.Height)).Handle(
        Success: rootElement => View.Post(v => v.OnRootElementReady(rootElement)),
        Failure: HandleError
        );
    }

    private async Task RequestScrollableExtension(NavAppElementId scrollContainerId)
    {
        (await _mutator.RequestScrollableExtension(scrollContainerId)).Handle(
        Success: outcome =>
        {
            // Extended gives the view the container id, its mutations and the new subtree;
            // Exhausted only names the container. CoalescedNoop, like any outcome not matched
            // here, leaves the view untouched.
            switch (outcome)
            {
                case ScrollableExtensionOutcome.Extended extended:
                    View.Post(v => v.OnScrollableContentExtended(
                    extended.ScrollContainerId, extended.Mutations, extended.NewSubtree));
                    break;
                case ScrollableExtensionOutcome.Exhausted exhausted:
                    View.Post(v => v.OnScrollableContentExhausted(exhausted.ScrollContainerId));
                    break;
                case ScrollableExtensionOutcome.CoalescedNoop:
                    break;
            }
        },
        Failure: HandleError
        );
    }

    /// <summary>
    /// Runs synchronously and returns a completed task. A toggle change goes only to the mutator,
    /// and nothing is posted to the view here. Any other interaction subtype throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private Task Interact(NavAppInteraction interaction)
    {
        switch (interaction)
        {
            case NavAppInteraction.ToggleChanged toggleChanged:
                _mutator.SetToggleState(toggleChanged.ElementId, toggleChanged.Value);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(interaction), interaction, "Unhandled NavApp interaction.");
        }
        return Task.CompletedTask;
    }

    private Task Back()
    {
        TransitionToStartingView();
        return Task.CompletedTask;
    }

    private void TransitionToStartingView()
    {
        View.Post(view => view.TransitionToPreviousView());
    }

    /// <summary>
    /// WorkflowNotFound shows the content-not-found message, and every other error shows the
    /// generic unknown-error message; both popups use the same Error title.
    /// </summary>
    private void HandleError(NavAppError error)
    {
        switch (error)
        {
            case NavAppError.WorkflowNotFound:
                ShowMissingContentErrorPopup();
                break;
            default:
                ShowUnknownErrorPopup();
                break;
        }
    }

    private void ShowMissingContentErrorPopup()
    {
        var strings = _translatedStringsResolver.Resolve<INavAppExecutionViewStrings>();
        ShowFatalErrorPopup(strings.Error, strings.AppContentNotFoundMessage);
    }

    private void ShowUnknownErrorPopup()
    {
        var strings = _translatedStringsResolver.Resolve<INavAppExecutionViewStrings>();
        ShowFatalErrorPopup(strings.Error, strings.UnknownErrorMessage);
    }

    /// <summary>
    /// The string option is passed as None, and the dialog's command runs Back, so acting on the
    /// dialog returns the view to its previous page.
    /// </summary>
    private void ShowFatalErrorPopup(string title, string message)
    {
        _dialogViewer.ShowInformationDialog(title, message, new None<string>(),
            new Some<IStartableCommand>(new ActionStartableCommand(() => Back())));
    }
}
