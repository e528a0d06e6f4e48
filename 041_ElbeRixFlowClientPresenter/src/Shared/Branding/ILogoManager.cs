/*
 * Starts logo downloads for a batch of organizations, with a flag to skip the timestamp check.
 * Subscribers get a callback per organization when its status changes. Callers can query loading
 * state for one organization or for all of them.
 */
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Shared.Branding;

public interface ILogoManager
{
	void StartDownloadOfLogos(IEnumerable<OrganizationId> orgIds, bool overrideTimestampCheck);

	void Subscribe(Action<OrganizationId> statusChanged);

	bool IsLoading(OrganizationId organizationId);

	bool IsLoadingComplete();
}
