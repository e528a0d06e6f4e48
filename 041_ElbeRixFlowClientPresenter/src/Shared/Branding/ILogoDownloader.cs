/*
 * Declares an asynchronous, cancellable download of one organization's logo.
 */
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Shared.Branding;

public interface ILogoDownloader
{
	Task DownloadLogo(OrganizationId id, CancellationToken cancellationToken);
}
