using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Client.Runtime.Menu
{
	/// <summary>
	/// A titled group of workflow menu items; the items are copied to a list when the category is
	/// built.
	/// </summary>
	public class Category
	{
		List<WorkflowMenuItem> items;
		string title;

		internal Category(string title, IEnumerable<WorkflowMenuItem> items)
		{
			this.items = items.ToList();
			this.title = title;
		}

		public IEnumerable<WorkflowMenuItem> Items
		{
			get
			{
				return items;
			}
		}

		public string Title
		{
			get
			{
				return title;
			}
		}
	}
}
