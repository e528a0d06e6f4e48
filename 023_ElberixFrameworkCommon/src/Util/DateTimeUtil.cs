namespace Elberix.Framework.Common.Util
{
    using System;

    /// <summary>
    /// Utility methods for DateTime related purposes.
    /// </summary>
    public class DateTimeUtil
    {
        /// <summary>
        /// Gets a DateTime representing the last day of current month.
        /// </summary>
        public static DateTime LastDayOfCurrentMonth
        {
            get
            {
                // DateTime.Now is local time, so the month depends on the machine's time zone. The
                // constructed value has Kind Unspecified.
                var dt = DateTime.Now;
                // The end is 23:59:59 with zero milliseconds, so a time such as 23:59:59.500 on
                // the last day falls after it.
                return new DateTime(dt.Year, dt.Month, DateTime.DaysInMonth(dt.Year, dt.Month), 23, 59, 59);
            }
        }

        /// <summary>
        /// Gets a DateTime representing the first day of current month.
        /// </summary>
        public static DateTime FirstDayOfCurrentMonth
        {
            get
            {
                var dt = DateTime.Now;
                return new DateTime(dt.Year, dt.Month, 1, 0, 0, 0);
            }
        }

        /// <summary>
        /// Gets a DateTime representing the last day previous month.
        /// </summary>
        public static DateTime LastDayOfPreviousMonth
        {
            get
            {
                // AddMonths(-1) rolls January back to December of the previous year. The day may
                // be clamped, for example from 31 to 30, but only year and month are used.
                var dt = DateTime.Now.AddMonths(-1);
                return new DateTime(dt.Year, dt.Month, DateTime.DaysInMonth(dt.Year, dt.Month), 23, 59, 59);
            }
        }

        /// <summary>
        /// Gets a DateTime representing the first day previous month.
        /// </summary>
        public static DateTime FirstDayOfPreviousMonth
        {
            get
            {
                var dt = DateTime.Now.AddMonths(-1);
                return new DateTime(dt.Year, dt.Month, 1, 0, 0, 0);
            }
        }
    }
}
