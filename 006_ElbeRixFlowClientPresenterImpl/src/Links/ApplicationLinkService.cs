/*
 * Decides what the client should do with a pending application link. TryProcessAppLink takes the
 * link from the link provider and sets aside malformed or non-application links. It then reloads
 * the customer environment list and finds the current organization and environment, from the
 * argument or the session state. HandleTransition compares these with the link's target. It
 * returns transition info for an environment or organization switch, or the link itself to run in
 * place, or nothing. The environment list must be loaded before HandleTransition runs, because
 * HasEnvironment reads it.
 */
using Client.Core;
using Client.Core.Login;
using Client.Core.Session;
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Impl.Login;
using ElbeRix.Flow.Client.Presenter.Link;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Links;

public class ApplicationLinkService : IApplicationLinkService
{
    private readonly ILinkProvider _linkProvider;
    private readonly IApplicationLinkStrings _applicationLinkStrings;
    private readonly IDialogViewer _dialogViewer;
    private readonly ICustomerEnvironmentsProvider _customerEnvironmentsProvider;
    private readonly IApplicationStateReader _stateReader;
    private readonly ILoginStateMemoryReader _loginStateMemory;

    public ApplicationLinkService(ILinkProvider linkProvider, IApplicationLinkStrings applicationLinkStrings, IDialogViewer dialogViewer, ICustomerEnvironmentsProvider customerEnvironmentsProvider, IApplicationStateReader stateReader, ILoginStateMemoryReader loginStateMemory)
    {
        _linkProvider = linkProvider;
        _applicationLinkStrings = applicationLinkStrings;
        _dialogViewer = dialogViewer;
        _customerEnvironmentsProvider = customerEnvironmentsProvider;
        _stateReader = stateReader;
        _loginStateMemory = loginStateMemory;
    }

    public async Task<IMaybe<Either<ApplicationLinkTransitionInfo, ApplicationLink>>> TryProcessAppLink(
        OrganizationId? currentOrganization = null)
    {
        // No pending link means there is nothing to do and no event to mark.
        if (!_linkProvider.GetLink().TryGetValue(out var linkEvent))
        {
            return new None<Either<ApplicationLinkTransitionInfo, ApplicationLink>>();
        }

        // Malformed links get an error dialog and their event is marked handled, while other
        // non-application links below return None without being marked.
        if (linkEvent.Link is MalformedApplicationLink)
        {
            _dialogViewer.ShowMessageDialog(_applicationLinkStrings.LinkIsMalformed, new Some<string>(_applicationLinkStrings.LinkIsMalformedDesc));
            linkEvent.SetHandled();
            return new None<Either<ApplicationLinkTransitionInfo, ApplicationLink>>();
        }

        if (linkEvent.Link is not ApplicationLink link)
        {
            return new None<Either<ApplicationLinkTransitionInfo, ApplicationLink>>();
        }

        // Must finish before HandleTransition, since every HasEnvironment check reads the list
        // loaded here.
        await _customerEnvironmentsProvider.LoadEnvironments();

        // An explicit organization argument takes precedence over the session; with no client
        // state or no session state the result is None.
        IMaybe<OrganizationId> organization = currentOrganization.HasValue
            ? new Some<OrganizationId>(currentOrganization.Value)
            : _stateReader.MatchClientState<IMaybe<OrganizationId>>(
                () => new None<OrganizationId>(),
                clientState => clientState.GetSessionStateContainer()
                    .GetState()
                    .Select(s => new Some<OrganizationId>(s.CustomerEnvironment.Organization))
                    .Otherwise<IMaybe<OrganizationId>>(new None<OrganizationId>()));

        // The environment comes only from the session state; there is no argument for it.
        IMaybe<EnvironmentId> environment = _stateReader.MatchClientState<IMaybe<EnvironmentId>>(
            () => new None<EnvironmentId>(),
            clientState => clientState.GetSessionStateContainer()
                .GetState()
                .Select(s => new Some<EnvironmentId>(s.CustomerEnvironment.Environment))
                .Otherwise<IMaybe<EnvironmentId>>(new None<EnvironmentId>()));

        return HandleTransition(linkEvent, link, organization, environment);
    }

    private IMaybe<Either<ApplicationLinkTransitionInfo, ApplicationLink>> HandleTransition(
        LinkEvent linkEvent, ApplicationLink link, IMaybe<OrganizationId> organization, IMaybe<EnvironmentId> environment)
    {
        // Stops and marks the link handled only when there is neither a known organization nor a
        // stored login result.
        if (!organization.TryGetValue(out var organizationId) &&
            !_loginStateMemory.TryGetLoginResult(out LoginResult? loginResult))
        {
            linkEvent.SetHandled();
            return new None<Either<ApplicationLinkTransitionInfo, ApplicationLink>>();
        }

        // Same organization but a different, reachable environment: the caller must switch
        // environment, and the event travels inside the info unmarked. Example: link to org A, env
        // E2, session on A/E1, and A/E2 listed, so the result is TransitToOtherEnvironment(A, E2).
        if (organizationId == link.OrganizationId &&
            (environment.TryGetValue(out var environmentId) || _loginStateMemory.TryGetLoginResult(out loginResult)) &&
            environmentId != link.EnvironmentId && HasEnvironment(link.OrganizationId, link.EnvironmentId))
        {
            return new Some<Either<ApplicationLinkTransitionInfo, ApplicationLink>>(
                new Either<ApplicationLinkTransitionInfo, ApplicationLink>(new ApplicationLinkTransitionInfo(
                    ApplicationLinkTransitionState.TransitToOtherEnvironment, link.OrganizationId, link.EnvironmentId, linkEvent)));
        }

        // A different organization whose target environment is listed asks for an
        // organization-and-environment switch, again leaving the event unmarked.
        if (organizationId != link.OrganizationId && HasEnvironment(link.OrganizationId, link.EnvironmentId))
        {
            return new Some<Either<ApplicationLinkTransitionInfo, ApplicationLink>>(
                new Either<ApplicationLinkTransitionInfo, ApplicationLink>(new ApplicationLinkTransitionInfo(
                    ApplicationLinkTransitionState.TransitToOtherOrganizationEnvironment, link.OrganizationId, link.EnvironmentId, linkEvent)));
        }

        // Target pair not in the loaded list means the user has no access, so a dialog is shown
        // and nothing is returned.
        if (!HasEnvironment(link.OrganizationId, link.EnvironmentId))
        {
            _dialogViewer.ShowMessageDialog(_applicationLinkStrings.NoAccessToApplication,
                new Some<string>(_applicationLinkStrings.NoAccessToApplicationDesc));
            linkEvent.SetHandled();
            return new None<Either<ApplicationLinkTransitionInfo, ApplicationLink>>();
        }

        // Reached when the target pair is listed and neither switch case applied, typically a link
        // to the current organization and environment, so it is returned to run directly.
        linkEvent.SetHandled();
        return new Some<Either<ApplicationLinkTransitionInfo, ApplicationLink>>(
            new Either<ApplicationLinkTransitionInfo, ApplicationLink>(link));
    }

    /// <summary>
    /// True when the loaded environment list holds exactly this organization/environment pair.
    /// </summary>
    private bool HasEnvironment(OrganizationId organizationId, EnvironmentId environmentId)
    {
        return _customerEnvironmentsProvider.GetEnvironments().Any(x =>
            x.Organization == organizationId && x.Environment == environmentId);
    }
}
