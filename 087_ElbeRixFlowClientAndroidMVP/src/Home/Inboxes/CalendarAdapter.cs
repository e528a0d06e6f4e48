/*
 * Adapts task calendar data to the calendar control: a date counts as having contents, and can be
 * selected, only when TaskCalendarInfo reports content on it, while asterisk and underline markers
 * are always off and report white as their color.
 */
using System;

using ElbeRix.Droid.CalendarControl;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;

using Android.Graphics;

namespace ElbeRix.Flow.Client.Android.MVP.Home.Inboxes
{
    class CalendarAdapter : ICalendarControlAdapter
    {
        public CalendarAdapter(ITaskCalendarInfo taskCalendarInfo)
        {
            TaskCalendarInfo = taskCalendarInfo;
        }

        public ITaskCalendarInfo TaskCalendarInfo { get; }

        public bool HasAsterisk(
            DateTime date,
            out Color color)
        {
            color = Color.White;
            return false;
        }

        public bool HasContents(DateTime date) => TaskCalendarInfo.HasContentOnDate(date);

        public bool HasUnderline(
            DateTime date,
            out Color color)
        {
            color = Color.White;
            return false;
        }

        /// <summary>
        /// Selectability follows content, so days without tasks cannot be picked.
        /// </summary>
        public bool IsEnabled(DateTime date) => HasContents(date);

        public bool SupportUnderline() => false;
    }
}
