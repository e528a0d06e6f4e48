/*
 * Tab entity with a Guid Code next to its int Id, display texts, sections, and access lists of
 * flow groups and role names.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.DAL.Entities.Portal
{
    public class Tab : Entity<int>
    {
        public virtual System.Guid Code { get; set; }
        public virtual string Title { get; set; }
        public virtual string Description { get; set; }
        public virtual string InternalName { get; set; }
        /// <summary>
        /// PortalExtensions.Sort orders a portal's tabs by this value, ascending.
        /// </summary>
        public virtual int OrderId { get; set; }
        /// <summary>
        /// TabExtensions.Sort and PortalExtensions.Sort reorder this list in place.
        /// </summary>
        public virtual IList<Section> Sections { get; set; }
        public virtual IList<FlowGroupTab> FlowGroups { get; set; }
        public virtual IList<string> FlowRoles { get; set; }
        public virtual int TimeWithoutRefresh { get; set; }

        public Tab()
        {
            // INTENTIONALLY EMPTY
        }
    }
}
