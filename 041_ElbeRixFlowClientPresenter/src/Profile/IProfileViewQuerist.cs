/*
 * Queries for the profile view: user identity texts, whether several organizations or environments
 * exist, the current organization, and the sync-work status fetched asynchronously.
 */
using System.Threading.Tasks;
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Profile;

public interface IProfileViewQuerist
{
    string UserInitials { get; }

    string UserName { get; }

    string Email { get; }

    bool HasSeveralOrganizations();

    bool HasSeveralEnvironments();

    OrganizationId GetCurrentOrganization();

    Task<SyncWorkStatus> GetSyncWorkStatus();
}
