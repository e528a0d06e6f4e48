/*
 * Resolves a calendar control on a job's current user step and either builds a month view or
 * changes the selected date. Both methods find the control the same way: the step's interaction
 * items in four-column layout are indexed first by row, then by control within that row, and the
 * result is cast to CalendarItem. CalculateCalendar centres the view on a navigation date when one
 * is given, and on the stored selection otherwise. UpdateSelectedDate stores the new date,
 * recalculates blurbs and returns dd-MM-yyyy strings for the adjacent dates.
 */
using ElbeRix.Flow.Client.Runtime;
using System;
using System.Linq;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Calendar;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Services
{
    using Extensions;

    public class CalendarService : ICalendarService
    {
        private readonly WebCalendarMapper webCalendarMapper;

        public CalendarService(WebCalendarMapper webCalendarMapper)
        {
            this.webCalendarMapper = webCalendarMapper ?? throw new ArgumentNullException(nameof(webCalendarMapper));
        }

        public WebCalendar CalculateCalendar(
            string jobIdentity,
            int rowIndex,
            int controlIndex,
            IWebSession webSession,
            int day,
            int month,
            int year,
            bool skipSelectedDate)
        {
            // The local function runs through the session's Work for the job identified by
            // jobIdentity, and its result is returned unchanged.
            return webSession.Work(jobIdentity, job => MapCalendar(job));

            WebCalendar MapCalendar(Job job)
            {
                // An out-of-range rowIndex or controlIndex throws IndexOutOfRangeException, and a
                // control of another type throws InvalidCastException.
                var ci = (CalendarItem)job.CurrentUserStepInstance
                    .GetInteractionItems(LayoutDimension.FourColumn).ToArray()[rowIndex]
                    .ToArray()[controlIndex];
                // A zero or negative part means no navigation. For example, 0/0/0 sent on first
                // render falls back to SelectedDate.
                var isNavigation = day > 0 && month > 0 && year > 0;
                // An impossible combination such as day 31, month 2 makes the DateTime constructor
                // throw ArgumentOutOfRangeException.
                var date = isNavigation ? new DateTime(year, month, day) : ci.SelectedDate;
                // Cached day entries are refreshed only when showing the stored selection, not
                // while paging through months.
                if (!isNavigation) ci.UpdateCachedDayEntries();

                return webCalendarMapper.Map(ci, date);
            }
        }

        public WebCalendarCurrentMonthDayChanged UpdateSelectedDate(string jobIdentity, int rowIndex, int controlIndex, IWebSession webSession, int day, int month, int year)
        {
            return webSession.Work(jobIdentity, job =>
            {
                var ci = (CalendarItem)job.CurrentUserStepInstance
                    .GetInteractionItems(LayoutDimension.FourColumn).ToArray()[rowIndex]
                    .ToArray()[controlIndex];

                var selectedDate = new DateTime(year, month, day);
                ci.SelectedDate = selectedDate;
                ci.RecalculateBlurbs();
                // AddMonths clamps to the month's last day, so 31-01-2024 gives a next month of
                // 29-02-2024.
                var previousMonth = ci.SelectedDate.AddMonths(-1);
                var nextMonth = ci.SelectedDate.AddMonths(1);
                return new WebCalendarCurrentMonthDayChanged
                {
                    Blurbs = ci.ToWebBlurbs(webCalendarMapper.BlurbMapper),
                    NextDay = ci.SelectedDate.AddDays(1).ToString("dd-MM-yyyy"),
                    PreviousDay = ci.SelectedDate.AddDays(-1).ToString("dd-MM-yyyy"),
                    NextWeek = ci.SelectedDate.AddDays(7).ToString("dd-MM-yyyy"),
                    PreviousWeek = ci.SelectedDate.AddDays(-7).ToString("dd-MM-yyyy"),
                    NextMonth = nextMonth.ToString("dd-MM-yyyy"),
                    PreviousMonth = previousMonth.ToString("dd-MM-yyyy"),
                    PreviousMonthNumber = previousMonth.Month,
                    PreviousDayNumber = previousMonth.Day,
                    NextMonthNumber = nextMonth.Month,
                    NextDayNumber = nextMonth.Day
                };
            });
        }
    }
}
