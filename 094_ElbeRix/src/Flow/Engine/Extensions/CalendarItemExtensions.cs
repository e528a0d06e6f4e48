/*
 * Builds one CalendarDay per day of the month that contains a given date. For each day it asks the
 * calendar for its starring and underline styles and whether it is blocked or read-only.
 * CalendarDay is a plain mutable holder for those five values.
 */
using ElbeRix.Flow.Engine.Runtime.UI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Extensions
{
    public static class CalendarItemExtensions
    {
        public static CalendarDay[] GetMonth(this CalendarItem calendar, DateTime date)
        {
            // Starts at day one of the month and drops the time of day, so every entry's Day is at
            // midnight.
            DateTime day = new DateTime(date.Year, date.Month, 1);

            List<CalendarDay> days = new List<CalendarDay>();

            // The do-while runs until adding a day crosses into the next month. For a date in a
            // 30-day month, day 30 plus one leaves the month, so 30 entries come back.
            do
            {
                days.Add(new CalendarDay
                {
                    Day = day,
                    Starring = calendar.GetStarringStyleForDay(day),
                    Underline = calendar.GetUnderlineStyleForDay(day),
                    Enabled = !calendar.IsBlockedDay(day),
                    IsReadOnly = calendar.IsReadOnlyDay(day)
                });
                day = day.AddDays(1);
            } while (day.Month == date.Month);
            return days.ToArray();
        }
    }

    public class CalendarDay
    {
        DateTime _Day;
        string _Starring;
        string _Underline;
        bool _Enabled;
        bool _IsReadOnly;
        

        public DateTime Day
        {
            get { return this._Day; }
            set { this._Day = value; }
        }
        public string Starring
        {
            get { return this._Starring; }
            set { this._Starring = value; }
        }
        public string Underline
        {
            get { return this._Underline; }
            set { this._Underline = value; }
        }
        public bool Enabled
        {
            get { return this._Enabled; }
            set { this._Enabled = value; }
        }
        public bool IsReadOnly
        {
            get { return this._IsReadOnly; }
            set {this._IsReadOnly = value; }
        }
    }
}
