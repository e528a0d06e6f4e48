/*
 * Declares the network-facing services: resolving the current session or why it is unavailable,
 * loading the environments and organization logos an access token can reach, and reporting
 * internet reachability.
 */
using Client.Core.Authentication;
using Client.Core.Session;
using Client.Core.Storage;
using Client.Glossary;
using ElbeRix.Framework;

namespace Client.Core.Network;

public interface ISessionResolver
{
    ValueTask<Result<SessionState, SessionUnavailable>> GetSession();
}

public interface ICustomerEnvironmentService
{
    Task<IReadOnlyCollection<CustomerEnvironment>> GetEnvironments(Installation installation, AccessToken accessToken, CancellationToken cancellationToken);
}

public interface ILogoDownloadService
{
    /// <summary>
    /// Takes the storage to write into and returns only a Task, not the logo stream.
    /// </summary>
    Task DownloadOrganizationLogo(Installation installation, AccessToken accessToken, OrganizationId organizationId, ILogoStorage storage, CancellationToken cancellationToken);
}

public enum InternetStatus { NotReachable, Reachable }

public interface IInternetStatusProvider
{
    InternetStatus GetCurrentStatus();
}
