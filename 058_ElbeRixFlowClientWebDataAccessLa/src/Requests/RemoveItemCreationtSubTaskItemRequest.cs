/*
 * DELETE route with three path segments that bind to JobIdentity, SubTaskIdentity and the integer
 * ItemIndex of the item to remove.
 */
using ElbeRix.Flow.Client;
using NServiceKit.ServiceHost;
using NServiceKit.ServiceInterface;
using System;


namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/removeItemCreationSubTask/{JobIdentity}/{SubTaskIdentity}/{ItemIndex}", "DELETE")]
    public class RemoveItemCreationtSubTaskItemRequest
    {
        public String SubTaskIdentity { get; set; }
        public String JobIdentity { get; set; }
        public int ItemIndex { get; set; }
    }
}
