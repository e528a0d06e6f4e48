/*
 * Sorts a loaded portal in place by OrderId on three levels: its tabs, each tab's sections and
 * each section's portlet containers. Portlets inside containers keep their order. A null portal is
 * skipped, but a null child list makes OrderBy throw.
 */
using System.Linq;
using ElbeRix.Portal.DAL.Entities.Portal;

namespace ElbeRix.Portal.DAL.Entities.Portal.Extensions {
    public static class PortalExtensions {
        public static void Sort(this Portal portal) {
            if (portal != null) {
                // Replaces each list with a new List, so any earlier reference to the old
                // collection keeps the old order.
                portal.Tabs = portal.Tabs.OrderBy(x => x.OrderId).ToList();

                foreach (Tab tab in portal.Tabs) {
                    tab.Sections = tab.Sections.OrderBy(x => x.OrderId).ToList();
                    
                    foreach (Section section in tab.Sections) {
                        section.PortletContainers = section.PortletContainers.OrderBy(x => x.OrderId).ToList();
                    }
                }
            }
        }
    }
}
