using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests.DatasourceWorkflow
{
    /// <summary>
    /// Request used for getting workflow configiration.
    /// </summary>
    [Route("/dataSourceWorkflowConfig/{WorkflowIdentity}", "GET")]
    public class DatasourceWorkflowConfigRequest
    {
        /// <summary>
        /// The workflow identity.
        /// </summary>
        public string WorkflowIdentity { get; set; }
    }
}
