/*
 * Input for creating a portlet: its title, its portlet type name and its portlet container.
 */
using Elberix.Flow.Client.Portal2.Dto.PortletContainer;

namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Portlets
{
    public class PortletCreateCommand
    {
        public string Title { get; set; }

        public string PortletType { get; set; }

        public PortletContainerDto PortletContainer { get; set; }
    }
}
