/*
 * Queries for the organization view: names, ids, logos and whether an organization has a single
 * environment, plus the overall sync-work status from the Profile namespace.
 */
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Profile;

namespace ElbeRix.Flow.Client.Presenter.Org;

public interface IOrganizationViewQuerist
{
    string NameOfOrganization(OrganizationId organizationId);

    IEnumerable<OrganizationId> OrganizationIds { get; }

    bool HasSingleEnvironment(OrganizationId organizationId);

    OrganizationLogoSource GetLogo(OrganizationId organizationId);

    Task<SyncWorkStatus> GetSyncWorkStatus();
}
