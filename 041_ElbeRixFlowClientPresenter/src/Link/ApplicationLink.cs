/*
 * Defines a link to one app within an organization and environment, carrying string parameters.
 */
using ElbeRix.Flow.Client.Presenter.Execution;

namespace ElbeRix.Flow.Client.Presenter.Link;

public record ApplicationLink(global::Client.Glossary.OrganizationId OrganizationId, global::Client.Glossary.EnvironmentId EnvironmentId, global::Client.Glossary.AppId AppId,
  IReadOnlyDictionary<string, string> Parameters) : ILink;

/// <summary>
/// Pairs a transition state with the organization, environment and originating LinkEvent, while a
/// link is being handled.
/// </summary>
public record ApplicationLinkTransitionInfo(ApplicationLinkTransitionState TransitionState,
  global::Client.Glossary.OrganizationId Organization, global::Client.Glossary.EnvironmentId Environment, LinkEvent LinkEvent);
