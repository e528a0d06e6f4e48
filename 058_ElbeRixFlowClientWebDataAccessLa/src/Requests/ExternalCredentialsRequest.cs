/*
 * Body for POST /credentials. It carries only a user name, and no credential values travel in this
 * request.
 */
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using NServiceKit.ServiceHost;
using NServiceKit.Text;
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/credentials", "POST")]
    public class ExternalCredentialsRequest
    {
        public String UserName { get; set; }
    }
}
