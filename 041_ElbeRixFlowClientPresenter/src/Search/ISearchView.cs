/*
 * Search view contract, itself a logged-in view. It is initialized with recent applications and
 * given search results together with the input text. It can move to an execution, an inbox or a
 * NavApp execution, open a contextual menu presenter, refresh items and show busyness.
 */
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Home.Contextual;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Flow.Client.Presenter.NavApp;

namespace ElbeRix.Flow.Client.Presenter.Search;

public interface ISearchView : ILoggedInView
{
    void Initialize(IReadOnlyList<SearchResult> recentApplications);

    void SearchResult(IReadOnlyList<SearchResult> searchResults, string inputText);

    void TransitionToExecution(ExecutionId executionId);

    void TransitionToInboxView(InboxTransition inboxTransition);

    void TransitionToNavAppExecutionView(NavAppExecutionStartParameters startParameters);

    void OpenContextualMenu(IContextualMenuPresenter presenter);

    void RefreshItems();

    void SetBusyness(bool isBusy);
}
