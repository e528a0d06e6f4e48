/*
 * Schedules logo downloads for a set of organizations through a shared load manager, each running
 * the logo downloader with the current cancellation token, and passes through that manager's
 * per-organization and overall download status.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Branding;
using Client.Core;
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Impl.Branding;
public class LogoManager(
    LoadManager<OrganizationId> loadManager,
    ILogoDownloader logoDownloader,
    ICancellationStateQuerist cancellationStateQuerist) : ILogoManager
{
    public void StartDownloadOfLogos(IEnumerable<OrganizationId> orgIds, bool overrideTimestampCheck)
    {
        // The flag picks StartDownloading over Refresh for every id, and what Refresh checks is
        // decided inside the load manager.
        if (overrideTimestampCheck)
        {
            foreach (var organizationId in orgIds)
            {
                // The token is fetched inside the lambda, so it is read when the load manager runs
                // the download, not when it is scheduled.
                loadManager.StartDownloading(
                    organizationId,
                    x => logoDownloader.DownloadLogo(x, cancellationStateQuerist.GetToken()));
            }
        }
        else
        {
            foreach (var organizationId in orgIds)
            {
                loadManager.Refresh(
                    organizationId,
                    x => logoDownloader.DownloadLogo(x, cancellationStateQuerist.GetToken()));
            }
        }
    }

    public void Subscribe(Action<OrganizationId> statusChanged)
    {
        // The status argument is dropped, so subscribers only learn which organization changed.
        loadManager.SubscribeToAllDownloadStatusChanges((id, _) => statusChanged(id));
    }

    public bool IsLoading(OrganizationId organizationId)
    {
        return loadManager.IsDownloading(organizationId);
    }

    public bool IsLoadingComplete()
    {
        return !loadManager.IsDownloading();
    }
}
