/*
 * Sorts one tab in place by OrderId on three levels: its sections, each section's portlet
 * containers and each container's portlets. Unlike the portal sort it has no null check, so a null
 * tab throws.
 */
using System.Linq;
using ElbeRix.Portal.DAL.Entities.Portal;

namespace ElbeRix.Portal.DAL.Entities.Portal.Extensions {
    public static class TabExtensions {
        public static void Sort(this Tab tab) {
            tab.Sections = tab.Sections.OrderBy(x => x.OrderId).ToList();

            foreach (Section section in tab.Sections) {
                section.PortletContainers = section.PortletContainers.OrderBy(x => x.OrderId).ToList();
                
                foreach (PortletContainer portletContainer in section.PortletContainers) {
                    portletContainer.Portlets = portletContainer.Portlets.OrderBy(x => x.OrderId).ToList();
                }
            }
        }
    }
}
