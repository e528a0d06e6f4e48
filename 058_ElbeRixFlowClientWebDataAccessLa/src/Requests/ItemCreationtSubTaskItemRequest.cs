/*
 * GET route whose two path segments bind to JobIdentity and SubTaskIdentity for an item creation
 * subtask.
 */
using ElbeRix.Flow.Client;
using NServiceKit.ServiceHost;
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/itemCreationSubTask/{JobIdentity}/{SubTaskIdentity}", "GET")]
    public class ItemCreationtSubTaskItemRequest
    {
        public String SubTaskIdentity { get; set; }
        public String JobIdentity { get; set; }
    }
}
