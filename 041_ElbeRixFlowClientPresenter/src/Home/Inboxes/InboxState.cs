/*
 * A snapshot of one inbox: its tasks, whether loading goes on, and an optional error.
 */
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Home.Inboxes;

public record InboxState(
	IReadOnlyList<InboxTask> Tasks,
	bool IsLoading,
	IMaybe<InboxError> Error);
