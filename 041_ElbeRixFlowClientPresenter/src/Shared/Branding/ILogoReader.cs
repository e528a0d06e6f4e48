/*
 * Read side of logos: check loading state and availability, then open the logo as a stream.
 */
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Shared.Branding;

public interface ILogoReader
{
	bool IsLoading(OrganizationId organizationId);

	ValueTask<bool> IsAvailable(OrganizationId organizationId);

	ValueTask<Stream> Open(OrganizationId organizationId);
}
