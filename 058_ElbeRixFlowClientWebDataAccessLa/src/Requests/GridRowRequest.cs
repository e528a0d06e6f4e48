/*
 * Body for POST /addRow. It carries a whole WebGridRow plus the job, control index and step row
 * index that locate its grid.
 */
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Grid;
using NServiceKit.ServiceHost;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/addRow", "POST")]
    public class GridRowRequest
    {
        public string JobIdentity { get; set; }
        public int ControlIndex { get; set; }
        public int StepRowIndex { get; set; }
        public WebGridRow Row { get; set; }
    }
}
