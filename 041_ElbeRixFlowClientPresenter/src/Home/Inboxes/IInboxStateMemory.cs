/*
 * Keeps one view state per inbox id; empty when none was stored.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Home.Inboxes;

public interface IInboxStateMemory
{
    IMaybe<InboxViewState> GetMemorizedState(Guid inboxId);
    void PutMemorizedState(Guid inboxId, InboxViewState viewState);
}
