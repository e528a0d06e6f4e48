/*
 * Assigns a new portlet's OrderId within its container; it does not add the portlet to the
 * container.
 */
using System.Collections.Generic;
using System.Linq;
using PortalPortlet = ElbeRix.Portal.DAL.Entities.Portal.Portlet;
using PortalPortletContainer = ElbeRix.Portal.DAL.Entities.Portal.PortletContainer;

namespace ElbeRix.Portal.Services.Portlet.PortletProperty
{
    public class PortletPropertyCreator : IPortletPropertyCreator
    {
        public void Create(PortalPortletContainer portletContainer, PortalPortlet portlet, int? orderId = null)
        {
            // The list is created when it is null, so the caller can add the portlet to it
            // afterwards.
            if (portletContainer.Portlets == null)
            {
                portletContainer.Portlets = new List<PortalPortlet>();
            }

            if (orderId.HasValue)
            {
                portlet.OrderId = orderId.Value;
            }
            else
            {
                // With existing order ids 1 and 3, the new portlet gets 4. An empty container
                // starts at 1. An explicit orderId is used exactly as given.
                if (portletContainer.Portlets.Any())
                {
                    portlet.OrderId = portletContainer.Portlets.Max(x => x.OrderId) + 1;
                }
                else
                {
                    portlet.OrderId = 1;
                }
            }
        }
    }
}
