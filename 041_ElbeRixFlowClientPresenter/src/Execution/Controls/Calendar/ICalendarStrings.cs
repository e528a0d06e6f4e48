/*
 * Labels the calendar needs: the new-entry text, and the strings for deleting a row after
 * confirmation.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar
{
    public interface ICalendarStrings
    {
        string NewEntryText { get; }
        string DeleteRow { get; }
        string Delete { get; }
        string Cancel { get; }
        string ConfirmDeleteRow { get; }
    }
}
