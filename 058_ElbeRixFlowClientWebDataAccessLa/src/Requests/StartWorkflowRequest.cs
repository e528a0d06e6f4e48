/*
 * Three routes share this DTO. The GET routes bind the workflow identity, optionally followed by
 * ClearExistingJob, and POST supplies the body including StartParameters. When the flag is
 * omitted, ClearExistingJob keeps its bool default of false.
 */
using System;
using System.Collections.Generic;
using NServiceKit.ServiceHost;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/start/{WorkflowIdentity}", "GET")]
    [Route("/start/{WorkflowIdentity}/{ClearExistingJob}", "GET")]
    [Route("/start", "POST")]
    public class StartWorkflowRequest
    {
        public Dictionary<string, string> StartParameters { get; set; }
        public String WorkflowIdentity { get; set; }
        public bool ClearExistingJob { get; set; }
    }
}
