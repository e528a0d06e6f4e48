/*
 * Groups workflow menu items under a title and exposes both the full list and the visible subset.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Client.Persistence;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Client.Runtime.Menu
{
	public class Category
	{
		private readonly List<WorkflowMenuItem> items;
		private readonly List<WorkflowMenuItem> visibleItems;

		private readonly string title;

		internal Category(string title, IEnumerable<WorkflowMenuItem> items)
		{
			this.items = items.ToList();
			// The visible subset is filtered once, at construction, so items whose IsVisible
			// changes afterwards are not added or removed here.
			this.visibleItems = this.items.Where(i => i.IsVisible).ToList();
			this.title = title;
		}

		public IReadOnlyList<WorkflowMenuItem> Items
		{
			get { return items; }
		}

		public IReadOnlyList<WorkflowMenuItem> VisibleItems
		{
			get { return visibleItems; }
		}

		public string Title
		{
			get { return title; }
		}
	}
}
