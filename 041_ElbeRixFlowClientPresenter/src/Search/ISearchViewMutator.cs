/*
 * State-changing search operations: toggle an app's favorite flag, refresh inbox task state, and
 * stop an application, which returns a Response.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Search;

public interface ISearchViewMutator
{
    void ToggleFavorite(AppId appId);
    Task RefreshInboxTaskState();
    Task<Response> StopApplication(AppId appId);
}
