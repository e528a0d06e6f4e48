/*
 * Home screen changes, each returning a Response: reload, refresh favorite inboxes, and toggle
 * favorite or stop an app by id.
 */
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;

namespace ElbeRix.Flow.Client.Presenter.Home;

public interface IHomeViewMutator
{
    Task<Response> Reload();

    Task<Response> RefreshFavoriteInboxes();

    Task<Response> ToggleFavorite(AppId appId);

    Task<Response> StopApplication(AppId appId);
}
