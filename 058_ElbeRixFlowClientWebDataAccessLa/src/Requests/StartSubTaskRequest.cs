/*
 * Body for POST /subworkflowExecution. It names the subtask and the job and carries the completed
 * user step data.
 */
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using NServiceKit.ServiceHost;
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/subworkflowExecution", "POST")]
    public class StartSubTaskRequest
    {
        public String SubTaskIdentity { get; set; }
        public String JobIdentity { get; set; }
        public WebCompletedUserStep WebCompletedExecution { get; set; }
    }
}
