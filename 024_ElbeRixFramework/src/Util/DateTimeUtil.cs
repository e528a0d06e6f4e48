/*
 * Static getters that give the first and last moments of the current or previous month. They build
 * these from the local DateTime.Now, which each getter reads afresh on every call.
 */
using System;

namespace ElbeRix.Framework.Util
{
    public class DateTimeUtil
    {
        public static DateTime LastDayOfCurrentMonth
        {
            get
            {
                var currentDate = DateTime.Now;

                // DaysInMonth supplies the last day, for example 29 for February 2024. The time is
                // 23:59:59 with zero milliseconds.
                return new DateTime(currentDate.Year, currentDate.Month,
                    DateTime.DaysInMonth(currentDate.Year, currentDate.Month), 23, 59, 59);
            }
        }

        public static DateTime FirstDayOfCurrentMonth
        {
            get
            {
                var currentDate = DateTime.Now;

                return new DateTime(currentDate.Year, currentDate.Month,
                    1, 0, 0, 0);
            }
        }

        public static DateTime LastDayOfPreviousMonth
        {
            get
            {
                // AddMonths(-1) rolls January back to December of the prior year. Only the year
                // and month of the result are used afterwards.
                var currentDate = DateTime.Now.AddMonths(-1);

                return new DateTime(currentDate.Year, currentDate.Month,
                    DateTime.DaysInMonth(currentDate.Year, currentDate.Month), 23, 59, 59);
            }
        }

        public static DateTime FirstDayOfPreviousMonth
        {
            get
            {
                var currentDate = DateTime.Now.AddMonths(-1);

                return new DateTime(currentDate.Year, currentDate.Month,
                    1, 0, 0, 0);
            }
        }
    }
}
