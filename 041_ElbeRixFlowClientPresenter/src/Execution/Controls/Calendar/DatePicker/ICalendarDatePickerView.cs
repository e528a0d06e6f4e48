/*
 * The view gets its day bounds at setup. When started, it gets a month, the cached months and the
 * selected day of the month. Update passes a month and the cached months, and MonthStylesChanged
 * passes a single month.
 */
using System.Collections.Generic;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.DatePicker
{
    public interface ICalendarDatePickerView
    {
        void Initialize(Day minDay, Day maxDay);
        void Started(MonthOverview month, IReadOnlyList<MonthOverview> cachedMonths, int selectedDayOfMonth);
        void Update(MonthOverview month, IReadOnlyList<MonthOverview> cachedMonths);
        void MonthStylesChanged(MonthOverview month);
    }
}
