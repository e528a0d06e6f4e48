/*
 * Root of a portal: a Guid code, title, tabs and key/value properties, plus a walk to every nested
 * portlet.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Portal.DAL.Entities.Portal
{
    public class Portal : Entity<int>
    {
        public virtual Guid Code { get; set; }
        public virtual string Title { get; set; }

        public virtual IList<Tab> Tabs { get; set; }
        public virtual IList<PortalProperty> Properties { get; set; }

        public virtual IEnumerable<Portlet> GetPortlets()
        {
            // Goes tab to section to container to portlet; lazy, so a null collection throws only
            // when enumerated.
            return Tabs.SelectMany(tab => tab.Sections, (tab, section) => new { tab, section })
                .SelectMany(c => c.section.PortletContainers, (c, portletContainer) => new { c, portletContainer })
                .SelectMany(c => c.portletContainer.Portlets, (c, portlet) => portlet);
        }
    }
}
