/*
 * Calendar arithmetic on whole months and ISO weeks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ElbeRix.Droid.CalendarControl
{
    static class DateTimeUtil
    {
        public static int NumberOfYearsBetween(DateTime min, DateTime max) => max.Year - min.Year;

        /// <summary>
        /// Days are ignored: from November of one year to February of the next gives 12 + 2 − 11 =
        /// 3.
        /// </summary>
        public static int NumberOfMonthsBetween(DateTime min, DateTime max)
            => (12 * NumberOfYearsBetween(min, max)) + max.Month - min.Month;

        public static IEnumerable<DateTime> DatesInMonth(int year, int month)
            => Enumerable.Range(1, DateTime.DaysInMonth(year, month))
                         .Select(d => new DateTime(year, month, d));

        /// <summary>
        /// Moving Monday to Wednesday forward three days makes the .NET FirstFourDayWeek rule match
        /// ISO 8601 week numbers at the ends of the year.
        /// </summary>
        public static int GetIso8601WeekOfYear(DateTime time)
        {
            var day = CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(time);

            if (day >= DayOfWeek.Monday && day <= DayOfWeek.Wednesday)
            {
                time = time.AddDays(3);
            }

            return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(time, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
        }
    }
}
