/*
 * Body for POST /startCheckItem. It names the subtask, the job and the item ID, and carries the
 * current step's completed data as a WebCompletedUserStep.
 */
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using NServiceKit.ServiceHost;
using NServiceKit.ServiceInterface;
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/startCheckItem", "POST")]
    public class StartCheckItemRequest
    {
        public String SubTaskIdentity { get; set; }
        public String JobIdentity { get; set; }
        public String ItemId { get; set; }
        public WebCompletedUserStep WebCompletedExecution { get; set; }
    }
}
