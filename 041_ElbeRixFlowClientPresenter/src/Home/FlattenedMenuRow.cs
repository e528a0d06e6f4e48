namespace ElbeRix.Flow.Client.Presenter.Home
{
	/// <summary>
	/// One row of a flattened menu: a menu header, a category header, a workflow or an inbox.
	/// </summary>
	public class FlattenedMenuRow
	{
		public FlattenedMenuRow(Menu menu) => Menu = menu;

		public FlattenedMenuRow(Category category) => Category = category;

		public FlattenedMenuRow(Workflow workflow) => Workflow = workflow;

		public FlattenedMenuRow(Inbox inbox) => Inbox = inbox;

		public Menu Menu { get; }

		public Category Category { get; }

		public Workflow Workflow { get; }

		public Inbox Inbox { get; }
	}
}
