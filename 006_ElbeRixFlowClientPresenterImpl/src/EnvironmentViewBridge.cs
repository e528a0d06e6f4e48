/*
 * Exposes the customer environments held by the provider to the environment view and switches the
 * session to a chosen environment. Every query reads the provider's current list. The id list is
 * filtered to the single organization given at construction, while the name, type and sort-order
 * lookups search the whole list. Selecting an environment needs a token state and a matching
 * environment. It then builds a fresh session state with no per-configuration authentication
 * tokens, hands it to the state switcher and clears the remembered login state.
 */
using Client.Core;
using Client.Core.Authentication;
using Client.Core.Login;
using Client.Core.Session;
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Env;
using ElbeRix.Flow.Client.Presenter.Impl.Login;
using ElbeRix.Flow.Client.Presenter.Profile;
using System.Collections.Immutable;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl;

public class EnvironmentViewBridge : IEnvironmentViewQuerist, IEnvironmentViewMutator
{
    private readonly OrganizationId _organizationId;
    private readonly ICustomerEnvironmentsProvider _provider;
    private readonly ILoginStateMemoryWriter _loginStateMemoryWriter;
    private readonly SessionStateSwitcher _stateSwitcher;
    private readonly ITokenStateProvider _tokenStateProvider;
    private readonly ISyncWorkItemHelper _syncWorkItemHelper;


    public EnvironmentViewBridge(OrganizationId organizationId, ICustomerEnvironmentsProvider provider,
        ILoginStateMemoryWriter loginStateMemoryWriter, SessionStateSwitcher stateSwitcher,
        ITokenStateProvider tokenStateProvider, ISyncWorkItemHelper syncWorkItemHelper)
    {
        _organizationId = organizationId;
        _provider = provider;
        _loginStateMemoryWriter = loginStateMemoryWriter;
        _stateSwitcher = stateSwitcher;
        _tokenStateProvider = tokenStateProvider;
        _syncWorkItemHelper = syncWorkItemHelper;
    }


    public async ValueTask SelectEnvironment(EnvironmentId environmentId)
    {
        // Without a token state the call returns silently, so selecting before sign-in changes
        // nothing.
        if (!(await _tokenStateProvider.GetTokenState()).TryGetValue(out var tokenState))
        {
            return;
        }

        // Matches on environment id across all organizations, not only the one given at
        // construction; an unknown id also leaves the session unchanged.
        if (!_provider.GetEnvironments().FirstOrNone(x => x.Environment == environmentId).TryGetValue(out var environment))
        {
            return;
        }

        var sessionState = new SessionState(tokenState, environment, ImmutableDictionary<AuthenticationConfigurationId, AuthenticationTokenState>.Empty);
        await _stateSwitcher.SwitchState(sessionState);
        _loginStateMemoryWriter.Clear();
    }


    public ValueTask LoadEnvironments()
    {
        return _provider.LoadEnvironments();
    }


    /// <summary>
    /// Throws InvalidOperationException when no environment has the id, unlike SelectEnvironment,
    /// which ignores unknown ids; the name, type and sort-order lookups below inherit this
    /// behaviour.
    /// </summary>
    private CustomerEnvironment GetEnvironment(EnvironmentId environmentId)
    {
        return _provider.GetEnvironments().First(x => x.Environment == environmentId);
    }


    public OrganizationId OrganizationId => _organizationId;

    public string GetNameOfEnvironment(EnvironmentId environmentId)
    {
        return GetEnvironment(environmentId).EnvironmentName;
    }

    public string GetTypeOfEnvironment(EnvironmentId environmentId)
    {
        return GetEnvironment(environmentId).EnvironmentType;
    }

    public int GetSortOrderOfEnvironment(EnvironmentId environmentId)
    {
        return GetEnvironment(environmentId).Order;
    }

    public IEnumerable<EnvironmentId> EnvironmentIds => _provider.GetEnvironments().Where(x => x.Organization == _organizationId).Select(x => x.Environment);

    /// <summary>
    /// True when the environments span at least two distinct organizations; for example, three
    /// environments spread over two organizations give a count of 2, which is greater than 1.
    /// </summary>
    public bool HasMultipleOrganizations => _provider.GetEnvironments().DistinctBy(e => e.Organization).Count() > 1;

    public async Task<SyncWorkStatus> GetSyncWorkStatus()
    {
        return await _syncWorkItemHelper.GetSyncWorkStatus();
    }
}
