/*
 * Groups portlets on a navigation item: it holds grid size and position, order, container type,
 * title and header visibility, plus its Portlets list and the owning NavigationItemId.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.DAL.Entities
{
	public class PortletContainer : Entity<int>
	{
		/// <summary>
		/// Size and position are nullable, so null means the value was not set.
		/// </summary>
		public virtual int? SizeX { get; set; }
		public virtual int? SizeY { get; set; }
		public virtual int? Row { get; set; }
		public virtual int? Col { get; set; }
		public virtual int OrderId { get; set; }
		public virtual int NavigationItemId { get; set; }
		public virtual Enums.PortletContainerType Type { get; set; }
		public virtual string Title { get; set; }
		public virtual string HeaderVisibility { get; set; }
        /// <summary>
        /// Kept for existing data, but the attribute points callers to the string HeaderVisibility
        /// instead.
        /// </summary>
        [Obsolete("This property should no longer be used, instead please use HeaderVisibility")]
        public virtual bool? AutoHideHeader { get; set; }

        public virtual IList<Portlet> Portlets { get; set; }

        public static class Reveal
        {
            public static void SetId(PortletContainer item, int id)
            {
                item.Id = id;
            }
        }
    }
}
