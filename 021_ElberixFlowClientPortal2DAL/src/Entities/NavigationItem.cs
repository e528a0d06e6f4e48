/*
 * Describes a navigation entry with title, description and order, its portlet containers, role
 * links and role names, and a ParentId that is null when there is no parent.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.DAL.Entities
{
	public class NavigationItem : Entity<int>
	{
		public virtual string UniqueIdentifier { get; set; }
		public virtual string Title { get; set; }
		public virtual string Description { get; set; }
		public virtual int OrderId { get; set; }
		public virtual IList<PortletContainer> PortletContainers { get; set; }
		public virtual IList<FlowRoleToNavigationItem> FlowRoleToNavigationItems { get; set; }
        public virtual IList<string> FlowRoles { get; set; }
        public virtual int? ParentId { get; set; }

        public static class Reveal
        {
            /// <summary>
            /// Sets the protected Id from code outside the entity hierarchy, which cannot use the
            /// setter directly.
            /// </summary>
            public static void SetId(NavigationItem item, int id)
            {
                item.Id = id;
            }
        }
    }
}
