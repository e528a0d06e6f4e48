/*
 * Turns an application link, optionally for the current organization, into transition info or the
 * link itself, wrapped in an IMaybe.
 */
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Link;

public enum ApplicationLinkTransitionState
{
    TransitionToOrganization,
    TransitionToEnvironment,
    TransitionToOrgSelector,
    /// <summary>
    /// MayTransition aliases TransitionToOrganization, so both are 0.
    /// </summary>
    MayTransition = TransitionToOrganization
}

public interface IApplicationLinkService
{
    Task<IMaybe<Either<ApplicationLinkTransitionInfo, ApplicationLink>>> TryProcessAppLink(OrganizationId? currentOrganization = null);
}
