/*
 * Adapts task calendar data to the calendar control. A date has contents, and is selectable, only
 * when the task calendar info reports content on it. Asterisks and underlines are never drawn, so
 * their out colors are set to white only to satisfy the out parameters.
 */
using Android.Graphics;
using ElbeRix.Droid.CalendarControl;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using Xamarin.Essentials;

namespace ElbeRix.Flow.Client.Android.NG.Home.Inboxes
{
    class CalendarAdapter : ICalendarControlAdapter
    {
        public CalendarAdapter(ITaskCalendarInfo taskCalendarInfo)
        {
            TaskCalendarInfo = taskCalendarInfo;
        }

        public ITaskCalendarInfo TaskCalendarInfo { get; }

        public bool HasAsterisk(DateTime date, out global::Android.Graphics.Color color)
        {
            color = global::Android.Graphics.Color.White;
            return false;
        }

        public bool HasContents(DateTime date)
        {
            return TaskCalendarInfo.HasContentOnDate(date);
        }

        public bool HasUnderline(DateTime date, out global::Android.Graphics.Color color)
        {
            color = global::Android.Graphics.Color.White;
            return false;
        }

        public bool IsEnabled(DateTime date)
        {
            // Enabling follows content, so a date with nothing on it cannot be picked.
            return HasContents(date);
        }

        public bool SupportUnderline()
        {
            return false;
        }
    }
}
