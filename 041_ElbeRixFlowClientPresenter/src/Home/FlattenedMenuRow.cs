namespace ElbeRix.Flow.Client.Presenter.Home
{
	/// <summary>
	/// One row of a flattened menu: a menu header, a category header, a workflow or an inbox.
	/// </summary>
	public class FlattenedMenuRow : IEither<Menu, Category, Workflow, Inbox>
	{
		public FlattenedMenuRow(Menu menu) => Menu = menu;

		public FlattenedMenuRow(Category category) => Category = category;

		public FlattenedMenuRow(Workflow workflow) => Workflow = workflow;

		public FlattenedMenuRow(Inbox inbox) => Inbox = inbox;

		public Menu Menu { get; }

		public Category Category { get; }

		public Workflow Workflow { get; }

		public Inbox Inbox { get; }

		public bool IsMenu => Menu != null;

		public bool IsCategory => Category != null;

		/// <summary>
		/// Whether the row is the header of the menu.
		/// </summary>
		public bool IsEqual(Menu menu) => IsMenu && Menu.Equals(menu);

		public TResult Match<TResult>(Func<Menu, TResult> onMenu, Func<Category, TResult> onCategory, Func<Workflow, TResult> onWorkflow,
			Func<Inbox, TResult> onInbox) =>
			IsMenu ? onMenu(Menu) : IsCategory ? onCategory(Category) : Workflow != null ? onWorkflow(Workflow) : onInbox(Inbox);
	}
}
