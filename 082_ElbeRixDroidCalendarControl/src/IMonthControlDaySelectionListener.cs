using System;

namespace ElbeRix.Droid.CalendarControl
{
    /// <summary>
    /// Hears of a day picked in a month page, or of a day outside it (with whether it can be picked).
    /// </summary>
    public interface IMonthControlDaySelectionListener
    {
        void OnSelectedDayChanged(MonthControl control);

        void OnSelectedDayChanged(DateTime date, bool enabled);
    }
}
