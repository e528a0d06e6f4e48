using System;
using ElbeRix.Droid.CalendarControl.Logic;

namespace ElbeRix.Droid.CalendarControl
{
    /// <summary>
    /// Holds the selected day for the month pages.
    /// </summary>
    public interface IDaySelection
    {
        Maybe<DateTime> SelectedDay { get; }

        void SetSelectedDay(DateTime day, bool animated = true);
    }
}
