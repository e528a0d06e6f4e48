/*
 * Gives the first and last moments of the current and previous month, read from the local clock on
 * each access.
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
                var now= DateTime.Now;
                // DaysInMonth gives 28 to 31 by month and year; the result carries zero
                // milliseconds, so later instants within 23:59:59 lie past it.
                return new DateTime(now.Year, now.Month, DateTime.DaysInMonth(now.Year, now.Month), 23, 59, 59);
            }
        }
        
        public static DateTime FirstDayOfCurrentMonth 
        {
            get
            {
                var now= DateTime.Now;
                return new DateTime(now.Year, now.Month, 1, 0, 0, 0);
            }
        }
        
        public static DateTime LastDayOfPreviousMonth
        {
            get
            {
                // AddMonths(-1) crosses year ends, so January yields December of the prior year.
                var now= DateTime.Now.AddMonths(-1);
                return new DateTime(now.Year, now.Month, DateTime.DaysInMonth(now.Year, now.Month), 23, 59, 59);
            }
        }
        
        public static DateTime FirstDayOfPreviousMonth 
        {
            get
            {
                var now= DateTime.Now.AddMonths(-1);
                return new DateTime(now.Year, now.Month,1, 0, 0, 0);
            }
        }
    }
}
