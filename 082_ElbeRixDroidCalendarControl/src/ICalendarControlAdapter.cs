using System;
using Android.Graphics;

namespace ElbeRix.Droid.CalendarControl
{
    /// <summary>
    /// Tells the calendar which days have contents, can be picked and carry markers.
    /// </summary>
    public interface ICalendarControlAdapter
    {
        bool HasContents(DateTime date);

        bool IsEnabled(DateTime date);

        bool HasUnderline(DateTime date, out Color color);

        bool SupportUnderline();

        bool HasAsterisk(DateTime date, out Color color);
    }
}
