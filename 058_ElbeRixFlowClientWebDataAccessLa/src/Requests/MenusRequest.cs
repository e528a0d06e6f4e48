/*
 * {Id*} is a wildcard, so the rest of the path, including slashes, binds to Id.
 */
using NServiceKit.ServiceHost;
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/plugins/menus/{Id*}", "GET")]
    public class MenusRequest
    {
        public String Id { get; set; }
    }
}
