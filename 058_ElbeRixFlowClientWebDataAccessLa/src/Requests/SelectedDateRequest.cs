/*
 * Body for POST /updateSelectedDate. It locates a control by job, row and control index and gives
 * the date as year, month and day, without CalendarRequest's skip flag.
 */
using ElbeRix.Flow.Client;
using NServiceKit.ServiceHost;


namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/updateSelectedDate", "POST")]
    public class SelectedDateRequest
    {
        public string JobIdentity { get; set; }
        public int RowIndex { get; set; }
        public int ControlIndex { get; set; }
        public int Year { get; set; }
        public int Month { get; set; }
        public int Day { get; set; }
    }
}
