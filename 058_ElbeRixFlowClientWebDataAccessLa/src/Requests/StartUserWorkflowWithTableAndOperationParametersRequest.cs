/*
 * Body that starts a user workflow. It carries table data as a single string and operation inputs
 * as a string-to-string dictionary.
 */
using NServiceKit.ServiceHost;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/workflows/user/tableAndOperationParameters", "POST")]
    public class StartUserWorkflowWithTableAndOperationParametersRequest
    {
        public String WorkflowIdentity { get; set; }
        public String Data { get; set; }
        public Dictionary<string, string> OperationInputData { get; set; }
    }
}
