/*
 * Body for POST /joinSession. It carries only the user name joining the session.
 */
using ElbeRix.Flow.Client;
using NServiceKit.ServiceHost;
using NServiceKit.ServiceInterface;
using System;


namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/joinSession", "POST")]
    public class JoinTransactionSessionRequest
    {
        public String UserName { get; set; }
    }
}
