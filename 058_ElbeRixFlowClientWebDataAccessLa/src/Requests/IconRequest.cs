/*
 * GET route binding the icon name and an integer size from its two path segments.
 */
using ElbeRix.Flow.Client;
using NServiceKit.ServiceHost;
using NServiceKit.ServiceInterface;
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/icon/{Icon}/{Size}", "GET")]
    public class IconRequest
    {
        public String Icon { get; set; }
        public int Size { get; set; }
    }
}
