/*
 * Data for one day cell of a calendar: the day number, Starring and Underline strings, and
 * enabled, selected, today and read-only flags.
 */
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls
{
    public class CalendarDay
    {
        public int Day { get; set; }
        public String Starring { get; set; }
        public String Underline { get; set; }
        public bool Enabled { get; set; }
        public bool Selected { get; set; }
        public bool Today { get; set; }
        public bool IsReadOnly { get; set; }
    }
}
