/*
 * Body for POST /updateRow. It carries a replacement WebGridRow plus the job, step row index and
 * control index that locate its grid.
 */
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Grid;
using NServiceKit.ServiceHost;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/updateRow", "POST")]
    public class UpdateGridRowRequest
    {
        public string JobIdentity { get; set; }
        public int StepRowIndex { get; set; }
        public int ControlIndex { get; set; }
        public WebGridRow Row { get; set; }
    }
}
