/*
 * Package screen changes: reload by package id, refresh inboxes and stop an app, each with a
 * Response, and toggle a favorite with no result.
 */
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;

namespace ElbeRix.Flow.Client.Presenter.Home.Package;

public interface IApplicationPackageContentMutator
{
    Task<Response> Reload(ApplicationPackageId appPackageId);

    Task<Response> RefreshInboxes();

    void ToggleFavorite(AppId appId);

    Task<Response> StopApplication(AppId appId);
}
