/*
 * Presenter for the calendar's date picker: a start command, a startable command that takes the
 * picked Day, and a command that takes the YearMonth to show.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.DatePicker
{
    public interface ICalendarDatePickerPresenter : IControlPresenter<ICalendarDatePickerView>
    {
        IUICommand OnStarted { get; }
        IStartableCommand<Day> OnChangeDate { get; }
        IUICommand<YearMonth> OnChangeMonth { get; }
    }
}
