/*
 * Body for POST /calculateCalendar. It identifies a job, a row and a control by index, a date
 * split into year, month and day, and a skip flag.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/calculateCalendar", "POST")]
    public class CalendarRequest
    {
        public string JobIdentity { get; set; }
        public int RowIndex { get; set; }
        public int ControlIndex { get; set; }
        public int Year { get; set; }
        public int Month { get; set; }
        public int Day { get; set; }
        public bool SkipSelectedDate { get; set; }
    }
}
