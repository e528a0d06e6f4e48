/*
 * Contract for creating a portlet's properties within a container, with an optional order id.
 */
using ElbeRix.Portal.DAL.Entities.Portal;

namespace ElbeRix.Portal.Services.Portlet.PortletProperty
{
    public interface IPortletPropertyCreator
    {
        void Create(PortletContainer portletContainer, DAL.Entities.Portal.Portlet portlet, int? orderId = null);
    }
}
