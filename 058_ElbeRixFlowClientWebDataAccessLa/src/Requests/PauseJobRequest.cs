/*
 * Body for POST /pause, naming the job to pause by identity.
 */
using ElbeRix.Flow.Client;
using NServiceKit.ServiceHost;
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/pause", "POST")]
    public class PauseJobRequest
    {
        public String JobIdentity { get; set; }
    }
}
