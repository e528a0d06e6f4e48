/*
 * Body for POST /takeJob, naming the handover to accept by identity.
 */
using ElbeRix.Flow.Client;
using NServiceKit.ServiceHost;
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/takeJob", "POST")]
    public class TakeJobRequest
    {
        public String HandoverIdentity { get; set; }
    }
}
