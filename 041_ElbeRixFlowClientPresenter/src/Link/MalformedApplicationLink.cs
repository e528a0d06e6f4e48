/*
 * An ILink that carries no data, used in place of a malformed application link.
 */
using ElbeRix.Flow.Client.Presenter.Execution;

namespace ElbeRix.Flow.Client.Presenter.Link;

public record MalformedApplicationLink() : ILink;
