/*
 * Body for POST /cancel, naming the job and its parent job by identity strings.
 */
using ElbeRix.Flow.Client;
using NServiceKit.ServiceHost;
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/cancel", "POST")]
    public class CancelJobRequest
    {
        public String JobIdentity { get; set; }
        public String ParentJobIdentity { get; set; }
    }
}
