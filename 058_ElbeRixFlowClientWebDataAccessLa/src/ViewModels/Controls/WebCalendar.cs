/*
 * View model for one calendar month. It carries the days of the month, the days shown from the
 * neighbouring months, blurbs, and navigation strings with the numeric parts of the adjacent
 * dates. CalendarService.CalculateCalendar returns it.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.SubTasks;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls
{
    public class WebCalendar
    {
        public int Year { get; set; }

        public int DayNumber { get; set; }
        public int MonthNumber { get; set; }

        public List<CalendarDay> PreviousCalendarDays { get; set; }

        public List<CalendarDay> NextCalendarDays { get; set; }

        public List<CalendarDay> CalendarDays { get; set; }

        public string FirstDayInMonth { get; set; }

        public string FirstDayInPreviousMonth { get; set; }

        public string FirstDayInNextMonth { get; set; }

        public List<WebBlurb> Blurbs { get; set; }

        public string NextDay { get; set; }

        public string PreviousDay { get; set; }

        public string NextWeek { get; set; }

        public string PreviousWeek { get; set; }

        public string NextMonth { get; set; }

        public string PreviousMonth { get; set; }

        public int PreviousYearNumber { get; set; }
        public int NextYearNumber { get; set; }
        public int NextMonthNumber { get; set; }
        public int NextDayNumber { get; set; }
        public int PreviousMonthNumber { get; set; }
        public int PreviousDayNumber { get; set; }

        /// <summary>
        /// All four lists start empty rather than null, so consumers can enumerate them before any
        /// are filled.
        /// </summary>
        public WebCalendar()
        {
            PreviousCalendarDays = new List<CalendarDay>();
            NextCalendarDays = new List<CalendarDay>();
            CalendarDays = new List<CalendarDay>();
            Blurbs = new List<WebBlurb>();
        }
    }
}
