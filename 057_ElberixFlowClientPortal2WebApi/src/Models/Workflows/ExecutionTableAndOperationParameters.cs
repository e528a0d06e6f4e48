/*
 * Workflow run input holding the workflow identity, a data string, a timezone name and offset,
 * operation input values by name, and a type string.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Workflows
{
    public class ExecutionTableAndOperationParameters
    {
        public string WorkflowIdentity { get; set; } 
        
        public string Data { get; set; }
        
        public string Timezone { get; set; } 
        
        public string TimezoneOffset { get; set; }
        
        public Dictionary<string, string> OperationInputData { get; set; }
        
        public string Type { get; set; }
    }
}
