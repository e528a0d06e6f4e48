/*
 * Callback receiving the date newly selected in a day calendar.
 */
using System;

namespace ElbeRix.Flow.Client.Android.MVP.Home.Inboxes
{
    public interface IDayCalendarClickListener
    {
        void OnDaySelectedChanged(DateTime date);
    }
}
