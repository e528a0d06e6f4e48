/*
 * Carries the control and the year and month of the page shown after a month change.
 */
namespace ElbeRix.Droid.CalendarControl
{
    public class MonthChangedEventsArgs
    {
        public MonthChangedEventsArgs(CalendarControl control, int year, int month)
        {
            Sender = control;
            Year = year;
            Month = month;
        }

        public CalendarControl Sender { get; }
        public int Year { get; }
        public int Month { get; }
    }
}
