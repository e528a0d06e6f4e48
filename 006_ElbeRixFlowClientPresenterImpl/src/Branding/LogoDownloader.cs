/*
 * Refreshes one organization's logo: it deletes the stored copy, then has the download service
 * write a new one into the same storage. The installation and access token come from the in-memory
 * login result if there is one, otherwise from the resolved session.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Branding;
using ElbeRix.Flow.Client.Presenter.Impl.Login;
using Client.Core;
using Client.Glossary;
using Client.Core.Network;
using Client.Core.Session;
using Client.Core.Storage;

namespace ElbeRix.Flow.Client.Presenter.Impl.Branding;
public class LogoDownloader(
    ILogoDownloadService logoDownloadService,
    ILogoStorage logoStorage,
    ISessionResolver sessionResolver,
    ILoginStateMemoryReader loginStateMemoryReader,
    IExceptionCaughtLogger caughtLogger)
    : ILogoDownloader
{
    public async Task DownloadLogo(OrganizationId id, CancellationToken cancellationToken)
    {
        try
        {
            // Removal comes first, so if no credentials are found or the download fails, the old
            // logo stays gone.
            await logoStorage.Remove(id);

            if (loginStateMemoryReader.TryGetLoginResult(out var loginResult))
            {
                await logoDownloadService.DownloadOrganizationLogo(
                    loginResult.TokenState.Installation,
                    loginResult.TokenState.AccessToken,
                    id, logoStorage, cancellationToken);
            }
            else
            {
                var maybe = await sessionResolver.GetSession();

                // With neither a login result nor a successful session, nothing is downloaded.
                if (maybe.TryGetSuccess(out var sessionState))
                {
                    await logoDownloadService.DownloadOrganizationLogo(
                        sessionState.TokenState.Installation,
                        sessionState.TokenState.AccessToken,
                        id, logoStorage, cancellationToken);
                }
            }
        }
        catch (Exception e)
        {
            // Every exception, cancellation included, is logged and swallowed, so the returned
            // task never faults.
            caughtLogger.Caught(e);
        }
    }
}
