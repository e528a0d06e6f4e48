/*
 * Grid querist for the calendar. It supplies the selected day and the min and max days, the blurbs
 * for a day, the texts and colour of each row, and per-day colour, asterisk, row, read-only and
 * blocked checks.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar
{
    public interface ICalendarQuerist : IGridQuerist
    {
        Day SelectedDay();

        bool HasBlurbs();

        ValueTask<int> NumberOfDayBlurbs();
        ValueTask<string> TextOfDayBlurb(int index);
        ValueTask<string> TitleOfDayBlurb(int index);

        /// <summary>
        /// Row texts come back asynchronously, but ColorOfRow returns at once and may hold no
        /// colour.
        /// </summary>
        ValueTask<string> LargeTextOfRow(GridRowId rowId);
        ValueTask<string> SmallTextOfRow(GridRowId rowId);
        IMaybe<ColorCode> ColorOfRow(GridRowId rowId);

        Day MinDay();
        Day MaxDay();

        ValueTask<IMaybe<ColorCode>> ColorForDay(Day day);
        ValueTask<IMaybe<ColorCode>> AsteriskStyleForDay(Day day);

        bool HasRowsForDay(Day day);

        ValueTask<bool> IsReadOnlyDay(Day day);
        ValueTask<bool> IsBlockedDay(Day day);
    }
}
