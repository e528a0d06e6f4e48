/*
 * Page from which execution was started: home, content or search.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution;

public enum ExecutionStarterView
{
    Home,
    Content,
    Search
}
