/*
 * Stores the day picked in the calendar's date picker, asynchronously.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.DatePicker
{
    public interface ICalendarDatePickerMutator
    {
        Task SetSelectedDay(Day day);
    }
}
