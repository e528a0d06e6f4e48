/*
 * Request for POST /portletOrder holding OrderViewModel entries; the constructor starts Order as
 * an empty list, so a body without Order yields an empty list rather than null.
 */
using System.Collections.Generic;
using NServiceKit.ServiceHost;
using ElbeRix.Portal.Web.Models;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/portletOrder", "POST")]
    public class PortletOrderRequest
    {
        public List<OrderViewModel> Order { get; set; }


        public PortletOrderRequest()
        {
            Order = new List<OrderViewModel>();
        }
    }
}
