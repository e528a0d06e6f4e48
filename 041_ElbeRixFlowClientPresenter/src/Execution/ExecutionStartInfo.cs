using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution;

/// <summary>
/// The execution a client has just started, and the inbox it was taken from, if any.
/// </summary>
public record ExecutionStartInfo(Guid ExecutionId, IMaybe<Guid> InboxId);
