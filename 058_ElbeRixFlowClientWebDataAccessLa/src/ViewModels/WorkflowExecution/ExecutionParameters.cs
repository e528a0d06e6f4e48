/*
 * Workflow identity string with named string start parameters.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.WorkflowExecution
{
    public class ExecutionParameters
    {
        public string WorkflowIdentity { get; set; }
        public Dictionary<string, string> StartParameters { get; set; }
    }
}
