/*
 * Body for POST /resumeItemCreationSubTask. It names the subtask, the job and the errand task, and
 * carries the user step completed so far as a WebCompletedUserStep.
 */
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using NServiceKit.ServiceHost;
using NServiceKit.ServiceInterface;
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/resumeItemCreationSubTask", "POST")]
    public class ResumeItemCreationtSubTaskItemRequest
    {
        public String SubTaskIdentity { get; set; }
        public String JobIdentity { get; set; }
        public String ErrandTaskIdentity { get; set; }
        public WebCompletedUserStep WebCompletedExecution { get; set; }
    }
}
