/*
 * Callback that receives the DateTime of the day newly selected in a day calendar.
 */
using System;

#nullable enable

namespace ElbeRix.Flow.Client.Android.NG.Home.Inboxes
{
    public interface IDayCalendarClickListener
    {
        void OnDaySelectedChanged(DateTime date);
    }
}
