/*
 * Section entity with an integer key, a title, an ordering value and its portlet containers;
 * properties are virtual so NHibernate can proxy them.
 */
namespace Elberix.Flow.Client.Portal2.DAL.Entities
{
	using System;
	using System.Collections.Generic;

	public class Section : Entity<int>
	{
		public virtual Guid Code { get; set; }

		public virtual string Title { get; set; }

		public virtual int OrderId { get; set; }

		public virtual int OldSectionId { get; set; }

		public virtual IList<PortletContainer> PortletContainers { get; set; }

		public Section() { }

		public static class Reveal
		{
			/// <summary>
			/// Lets callers assign the inherited Id directly, outside of persistence.
			/// </summary>
			public static void SetId(Section item, int id) => item.Id = id;
		}
	}
}
