/*
 * Screen of one inbox, listing tasks mixed with category headers, each list with its calendar
 * information, that can move to execution or close.
 */
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Home.Inboxes;

public interface IInboxView
{
    void Initialize(string inboxTitle, ColorCode bannerColor);
    void Started(IInboxSavedStateProvider viewStateProvider, IReadOnlyList<IEither<InboxTask, InboxCategory>> items, ITaskCalendarInfo taskCalendarInfo);
    void UpdateItems(IReadOnlyList<IEither<InboxTask, InboxCategory>> items, ITaskCalendarInfo taskCalendarInfo);
    void TransitionToExecutionView(System.Guid executionId);
    void CloseInbox();
}
