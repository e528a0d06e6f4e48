/*
 * GET route under /plugins/inboxes that binds its last segment to InboxIdentity.
 */
using ElbeRix.Flow.Client;
using NServiceKit.ServiceHost;
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/plugins/inboxes/{InboxIdentity}", "GET")]
    public class InboxRequest
    {
        public String InboxIdentity { get; set; }
    }

}
