/*
 * Result of CalendarService.UpdateSelectedDate: the recalculated blurbs and dd-MM-yyyy strings for
 * the day, week and month either side of the new selection. The number properties hold the month
 * and day of the dates one month back and one month forward.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.SubTasks;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls
{
    public class WebCalendarCurrentMonthDayChanged
    {
        public string NextDay { get; set; }
        public string PreviousDay { get; set; }
        public string NextWeek { get; set; }
        public string PreviousWeek { get; set; }
        public string NextMonth { get; set; }
        public string PreviousMonth { get; set; }
        public List<WebBlurb> Blurbs { get; set; }
        public int NextMonthNumber { get; set; }
        public int PreviousDayNumber { get; set; }
        public int PreviousMonthNumber { get; set; }
        public int NextDayNumber { get; set; }
    }
}
