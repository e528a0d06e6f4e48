/*
 * Read side of the calendar date picker: the selected day and its allowed bounds, plus per-day
 * lookups for optional asterisk and style colours, blocking, existing rows and whether the day is
 * in range.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.DatePicker
{
    public interface ICalendarDatePickerQuerist
    {
        Day SelectedDay();
        Day MinDay();
        Day MaxDay();
        ValueTask<IMaybe<ColorCode>> AsteriskStyleForDay(Day day);
        ValueTask<IMaybe<ColorCode>> StyleCodeForDay(Day day);
        ValueTask<bool> IsDayBlocked(Day day);
        bool HasRowsForDay(Day day);
        bool IsDayInRange(Day day);
    }
}
