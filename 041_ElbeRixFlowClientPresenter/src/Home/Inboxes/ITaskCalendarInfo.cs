/*
 * Tells which dates hold inbox tasks and the range they span.
 */
namespace ElbeRix.Flow.Client.Presenter.Home.Inboxes;

public interface ITaskCalendarInfo
{
    bool HasContentOnDate(DateTime date);
    bool IsEquivalentTo(ITaskCalendarInfo other);
    DateTime MaxDate { get; }
    DateTime MinDate { get; }

}
