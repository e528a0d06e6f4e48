/*
 * Body for POST /refresh, naming the job to refresh by identity.
 */
using ElbeRix.Flow.Client;
using NServiceKit.ServiceHost;
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/refresh", "POST")]
    public class RefreshRequest
    {
        public String JobIdentity { get; set; }
    }

}
