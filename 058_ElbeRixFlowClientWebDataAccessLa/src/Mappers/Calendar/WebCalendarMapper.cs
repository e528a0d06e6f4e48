/*
 * Builds the web calendar for a calendar control around a selected date. It stores the date on the
 * item and recomputes its blurbs, then fills in navigation targets one day, one week and one month
 * on either side. Finally it lists the days of the selected, previous and next months. Each day
 * goes through CreateCalendarDay, which combines the engine's per-day flags with the item's
 * optional start and end bounds and maps the star and underline color names through the color
 * mapper. Map changes the item it receives.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Extensions;
using System;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Web;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Calendar
{
    public class WebCalendarMapper
    {
        private readonly WebCalendarColorMapper webCalendarColorMapper;
        /// <summary>
        /// Unlike the color mapper, this is not null-checked and is passed as is to ToWebBlurbs.
        /// </summary>
        public WebBlurbMapper BlurbMapper { get; private set; }

        public WebCalendarMapper(WebCalendarColorMapper webCalendarColorMapper, WebBlurbMapper blurbMapper)
        {
            if (webCalendarColorMapper == null)
                throw new ArgumentNullException("webCalendarColorMapper");

            this.webCalendarColorMapper = webCalendarColorMapper;
            BlurbMapper = blurbMapper;
        }

        public WebCalendar Map(CalendarItem inputItem, DateTime selectedDate)
        {
            // SelectedDate must be set before RecalculateBlurbs so the blurbs match the new date.
            // It must also be set before CreateCalendarDay, which compares each day against it.
            inputItem.SelectedDate = selectedDate;
            inputItem.RecalculateBlurbs();
            // AddMonths clamps to the last day of the target month: 31 March minus one month gives
            // 29 February in a leap year and 28 otherwise. PreviousDayNumber and NextDayNumber can
            // therefore differ from the selected day.
            var previousMonthDate = selectedDate.AddMonths(-1);
            var nextMonthDate = selectedDate.AddMonths(1);
            // Navigation dates use the dd-MM-yyyy pattern, for example 05-03-2024 for 5 March
            // 2024.
            var webCalendar = new WebCalendar
            {
                DayNumber = selectedDate.Day, 
                MonthNumber = selectedDate.Month,                    
                Year = selectedDate.Year,
                Blurbs = inputItem.ToWebBlurbs(BlurbMapper),
                NextDay = selectedDate.AddDays(1).ToString("dd-MM-yyyy"),
                PreviousDay = selectedDate.AddDays(-1).ToString("dd-MM-yyyy"),
                NextWeek = selectedDate.AddDays(7).ToString("dd-MM-yyyy"),
                PreviousWeek = selectedDate.AddDays(-7).ToString("dd-MM-yyyy"),
                NextMonth = nextMonthDate.ToString("dd-MM-yyyy"),
                PreviousMonth = previousMonthDate.ToString("dd-MM-yyyy"),
                PreviousMonthNumber = previousMonthDate.Month,
                PreviousDayNumber = previousMonthDate.Day,
                PreviousYearNumber = previousMonthDate.Year,
                NextMonthNumber = nextMonthDate.Month,
                NextDayNumber = nextMonthDate.Day,
                NextYearNumber = nextMonthDate.Year
            };
            // GetMonth's result is converted with AsTask, run on the thread pool and waited on
            // with GetResult, so this method stays synchronous.
            var month = Task.Run(() => Engine.Extensions.CalendarItemExtensions.GetMonth(inputItem, selectedDate).AsTask()).GetAwaiter().GetResult();
            foreach (var day in month)
            {
                webCalendar.CalendarDays.Add(CreateCalendarDay(inputItem, day));
            }
            // This is the English weekday name of the first returned day, for example "Friday".
            webCalendar.FirstDayInMonth = month.FirstOrDefault().Day.DayOfWeek.ToString();

            // The previous and next months are built the same way. Shifting selectedDate by one
            // month gives the same dates as previousMonthDate and nextMonthDate above.
            var previousMonth = Task.Run(() => Engine.Extensions.CalendarItemExtensions.GetMonth(inputItem, selectedDate.AddMonths(-1)).AsTask()).GetAwaiter().GetResult();
            foreach (var day in previousMonth)
            {
                webCalendar.PreviousCalendarDays.Add(CreateCalendarDay(inputItem, day));
            }
            webCalendar.FirstDayInPreviousMonth = previousMonth.FirstOrDefault().Day.DayOfWeek.ToString();

            var nextMonth = Task.Run(() => Engine.Extensions.CalendarItemExtensions.GetMonth(inputItem, selectedDate.AddMonths(1)).AsTask()).GetAwaiter().GetResult();
            foreach (var day in nextMonth)
            {
                webCalendar.NextCalendarDays.Add(CreateCalendarDay(inputItem, day));
            }
            webCalendar.FirstDayInNextMonth = nextMonth.FirstOrDefault().Day.DayOfWeek.ToString();

            return webCalendar;
        }

        /// <summary>
        /// Converts one engine day. Selected and Today compare day, month and year separately, so
        /// any time of day is ignored.
        /// </summary>
        private CalendarDay CreateCalendarDay(CalendarItem inputItem, Engine.Extensions.CalendarDay calendarDay)
        {
            var webCalendarDay = new CalendarDay();
            webCalendarDay.Day = calendarDay.Day.Day;
            webCalendarDay.Enabled = CheckIfEnabled(inputItem, calendarDay);
            webCalendarDay.IsReadOnly = CheckIfReadOnly(calendarDay);
            webCalendarDay.Starring = webCalendarColorMapper.Map(calendarDay.Starring);
            webCalendarDay.Underline = webCalendarColorMapper.Map(calendarDay.Underline);
            webCalendarDay.Selected = calendarDay.Day.Day == inputItem.SelectedDate.Day && calendarDay.Day.Month == inputItem.SelectedDate.Month && calendarDay.Day.Year == inputItem.SelectedDate.Year;
            webCalendarDay.Today = calendarDay.Day.Day == DateTime.Today.Day && calendarDay.Day.Month == DateTime.Today.Month && calendarDay.Day.Year == DateTime.Today.Year;

            return webCalendarDay;
        }

        /// <summary>
        /// A day is enabled only if the engine enables it and it lies within the item's optional
        /// StartDate and EndDate, both bounds inclusive. For example, with a StartDate of 10 March,
        /// 9 March is disabled and 10 March is not.
        /// </summary>
        private bool CheckIfEnabled(CalendarItem inputItem, Engine.Extensions.CalendarDay calendarDay)
        {
            if (!calendarDay.Enabled)
            {
                return false;
            }

            if (inputItem.StartDate.HasValue)
            {
                if (calendarDay.Day < inputItem.StartDate.Value)
                {
                    return false;
                }
            }

            if (inputItem.EndDate.HasValue)
            {
                if (calendarDay.Day > inputItem.EndDate.Value)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// This uses only the engine's Enabled flag, not the start and end bounds, so a day outside
        /// those bounds can still be read-only. An engine-disabled day never is.
        /// </summary>
        private bool CheckIfReadOnly(Engine.Extensions.CalendarDay calendarDay)
        {
            return calendarDay.Enabled && calendarDay.IsReadOnly;
        }
    }
}
