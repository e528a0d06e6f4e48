/*
 * Pairs a job identity string with the header of its workflow.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Menu;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels
{
    public class WebExecutionStart
    {
        public string JobIdentity { get; set; }
        public WebWorkflowHeader WorkflowHeader { get; set; }
    }
}
