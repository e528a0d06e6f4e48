/*
 * Body for POST /moveBack, naming the job and the step to return to.
 */
using ElbeRix.Flow.Client;
using NServiceKit.ServiceHost;
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/moveBack", "POST")]
    public class MoveBackRequest
    {
        public String JobIdentity { get; set; }
        public String StepId { get; set; }
    }
}
