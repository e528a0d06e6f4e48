using NServiceKit.ServiceHost;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Grid;


namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    /// <summary>
    /// Needed for the Calendar Cell because we will have responses that are different from GridRowRequest
    /// </summary>
    [Route("/addCalendarRow", "POST")]
    public class GridCalendarRowRequest
    {
        public string JobIdentity { get; set; }
        public int ControlIndex { get; set; }
        public int StepRowIndex { get; set; }
        public WebGridRow Row { get; set; }
    }
}
