/*
 * Read side of the environment page: the current organization, environment ids with per-id name,
 * type and sort order, a multi-organization flag, and the asynchronous sync status checked before
 * switching.
 */
using ElbeRix.Flow.Client.Presenter.Profile;
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Env;

public interface IEnvironmentViewQuerist
{
    OrganizationId OrganizationId { get; }

    string GetNameOfEnvironment(EnvironmentId environmentId);

    string GetTypeOfEnvironment(EnvironmentId environmentId);

    int GetSortOrderOfEnvironment(EnvironmentId environmentId);

    IEnumerable<EnvironmentId> EnvironmentIds { get; }

    bool HasMultipleOrganizations { get; }

    Task<SyncWorkStatus> GetSyncWorkStatus();
}
