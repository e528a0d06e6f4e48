/*
 * Serves the organization view from the provider's environment list, where each organization is
 * known only through its environments. Organization ids are the distinct organizations sorted by
 * name, and each name comes from the first environment of that organization. Selecting an
 * organization switches the session to the first listed environment belonging to it, with no
 * per-configuration authentication tokens, and then clears the remembered login state. Nothing
 * happens without a token state or a matching environment.
 */
using Client.Core;
using Client.Core.Authentication;
using Client.Core.Login;
using Client.Core.Session;
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Impl.Login;
using ElbeRix.Flow.Client.Presenter.Org;
using ElbeRix.Flow.Client.Presenter.Profile;
using ElbeRix.Flow.Client.Presenter.Shared.Branding;
using System.Collections.Immutable;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl;

public class OrganizationViewBridge : IOrganizationViewQuerist, IOrganizationViewMutator
{
    private readonly ICustomerEnvironmentsProvider _provider;
    private readonly ILoginStateMemoryWriter _loginStateMemoryWriter;
    private readonly SessionStateSwitcher _stateSwitcher;
    private readonly ILogoReader _logoReader;
    private readonly ITokenStateProvider _tokenStateProvider;
    private readonly ISyncWorkItemHelper _syncWorkItemHelper;

    public OrganizationViewBridge(ICustomerEnvironmentsProvider provider, ILoginStateMemoryWriter loginStateMemoryWriter, SessionStateSwitcher stateSwitcher, ILogoReader logoReader, ITokenStateProvider tokenStateProvider, ISyncWorkItemHelper syncWorkItemHelper)
    {
        _provider = provider;
        _loginStateMemoryWriter = loginStateMemoryWriter;
        _stateSwitcher = stateSwitcher;
        _logoReader = logoReader;
        _tokenStateProvider = tokenStateProvider;
        _syncWorkItemHelper = syncWorkItemHelper;
    }


    public async ValueTask SelectOrganization(OrganizationId organizationId)
    {
        if (!(await _tokenStateProvider.GetTokenState()).TryGetValue(out var tokenState))
        {
            return;
        }
        
        // The first matching environment wins, so for an organization with several environments
        // the provider's ordering decides where the session lands.
        if (!_provider.GetEnvironments().FirstOrNone(x => x.Organization == organizationId).TryGetValue(out var environment))
        {
            return;
        }

        var sessionState = new SessionState(tokenState, environment, ImmutableDictionary<AuthenticationConfigurationId, AuthenticationTokenState>.Empty);
        await _stateSwitcher.SwitchState(sessionState);
        _loginStateMemoryWriter.Clear();
    }


    /// <summary>
    /// Throws InvalidOperationException when no environment belongs to the organization, so
    /// NameOfOrganization fails for unknown ids.
    /// </summary>
    private CustomerEnvironment GetOrganization(OrganizationId organizationId)
    {
        return _provider.GetEnvironments().First(x => x.Organization == organizationId);
    }


    public string NameOfOrganization(OrganizationId organizationId)
    {
        return GetOrganization(organizationId).OrganizationName;
    }

    /// <summary>
    /// Sorting calls NameOfOrganization for each id, and each call scans the list again; for
    /// example, ids whose names are Beta and Alpha come out as Alpha, then Beta.
    /// </summary>
    public IEnumerable<OrganizationId> OrganizationIds => _provider.GetEnvironments().DistinctBy(x => x.Organization).Select(x => x.Organization).OrderBy(NameOfOrganization);

    public bool HasSingleEnvironment(OrganizationId organizationId)
    {
        // False both when the organization has no environments and when it has two or more.
        return _provider.GetEnvironments().Count(x => x.Organization == organizationId) == 1;
    }

    public OrganizationLogoSource GetLogo(OrganizationId organizationId)
    {
        // Only binds the reader to the id; no logo is read at this point.
        return new OrganizationLogoSource(_logoReader, organizationId);
    }
    
    public ValueTask LoadEnvironments()
    {
        return _provider.LoadEnvironments();
    }

    public async Task<SyncWorkStatus> GetSyncWorkStatus()
    {
        return await _syncWorkItemHelper.GetSyncWorkStatus();
    }
}
