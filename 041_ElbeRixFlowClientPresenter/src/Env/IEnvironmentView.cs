/*
 * Operations the presenter posts to the view: fill or re-filter the environment list, toggle
 * loading, and move to the organization selector, home or login.
 */
namespace ElbeRix.Flow.Client.Presenter.Env;

public interface IEnvironmentView
{
    void Initialize(EnvironmentCollection environmentCollection);
    void TransitionToOrganizationSelectorView();
    void TransitionToHomeView();
    void TransitionToLoginView();
    void UpdateLoadingStatus(bool loading);
    void SearchResults(EnvironmentCollection environmentCollection, string text);
}
