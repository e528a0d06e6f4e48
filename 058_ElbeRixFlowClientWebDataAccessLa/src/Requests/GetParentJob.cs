/*
 * GET route that binds its single path segment to JobIdentity.
 */
using System;
using NServiceKit.ServiceHost;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/getParentJob/{JobIdentity}", "GET")]
    public class GetParentJob
    {
        public String JobIdentity { get; set; }
    }
}
