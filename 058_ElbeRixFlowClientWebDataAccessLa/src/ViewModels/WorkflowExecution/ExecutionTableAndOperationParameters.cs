/*
 * Workflow identity with a data string, a Type string and a dictionary of named operation input
 * strings.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.WorkflowExecution
{
    public class ExecutionTableAndOperationParameters
    {
        public string WorkflowIdentity { get; set; }
        public string Data { get; set; }
        public Dictionary<string, string> OperationInputData { get; set; }
        public string Type { get; set; }
    }
}
