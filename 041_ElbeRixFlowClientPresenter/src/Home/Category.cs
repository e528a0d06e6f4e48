/*
 * Wraps one menu category and reads its title and items from the querist on every access, so
 * nothing is cached here; each item id becomes a Workflow or Inbox sharing the querist and ids.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Home
{
	/// <summary>
	/// A category of a menu; its title and items are read live from the querist.
	/// </summary>
	public class Category
	{
		public Category(IHomeViewQuerist querist, MenuId menuId, int categoryId)
		{
			Querist = querist;
			MenuId = menuId;
			CategoryId = categoryId;
		}

		private IHomeViewQuerist Querist { get; }

		public MenuId MenuId { get; }

		public int CategoryId { get; }

		public string Title => Querist.TitleOfCategory(MenuId, CategoryId).Otherwise(string.Empty);

		/// <summary>
		/// Any item type other than Workflow becomes an Inbox, and new wrappers are built on each
		/// enumeration.
		/// </summary>
		public IEnumerable<Either<Workflow, Inbox>> Items =>
			Querist.ItemsInCategory(MenuId, CategoryId).Select(itemId =>
				Querist.TypeOfItem(MenuId, CategoryId, itemId) == HomeViewMenuItemType.Workflow
					? new Either<Workflow, Inbox>(new Workflow(Querist, MenuId, CategoryId, itemId))
					: new Either<Workflow, Inbox>(new Inbox(Querist, MenuId, CategoryId, itemId)));
	}
}
