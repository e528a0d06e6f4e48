/*
 * Request for POST /pushEvents carrying PushEventModel items; the constructor initialises the
 * list, so a body without it yields an empty list, not null.
 */
using System.Collections.Generic;
using NServiceKit.ServiceHost;
using ElbeRix.Flow.Communication.DC.Portal.PushNotifications;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/pushEvents", "POST")]
    public class PushEventRequest
    {
        public List<PushEventModel> PushEventModels { get; set; }

        public PushEventRequest()
        {
            PushEventModels = new List<PushEventModel>();
        }
    }
}
