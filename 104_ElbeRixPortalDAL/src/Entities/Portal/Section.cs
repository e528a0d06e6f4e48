/*
 * Section entity: it belongs to a Tab and holds portlet containers, and its OrderId sets its place
 * when the tab is sorted.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.DAL.Entities.Portal
{
    public class Section : Entity<int>
    {
        public virtual IList<PortletContainer> PortletContainers { get; set; }
        public virtual Tab Tab { get; set; }
        public virtual int OrderId { get; set; }
        public Section()
        {
            // INTENTIONALLY EMPTY
        }
    }
}
