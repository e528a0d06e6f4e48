/*
 * Request for POST /tabOrder holding OrderViewModel entries; the constructor makes Order an empty
 * list when none are posted.
 */
using System.Collections.Generic;
using NServiceKit.ServiceHost;
using ElbeRix.Portal.Web.Models;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/tabOrder", "POST")]
    public class TabOrderRequest
    {
        public List<OrderViewModel> Order { get; set; }

        public TabOrderRequest()
        {
            Order = new List<OrderViewModel>();
        }
    }
}
