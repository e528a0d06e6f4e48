/*
 * Identifies a workflow and maps its start parameter names to string values.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Workflows
{
    public class ExecutionParameters
    {
        public string WorkflowIdentity { get; set; }
        
        public Dictionary<string, string> StartParameters { get; set; }
    }
}
