/*
 * A menu keyed by MenuId whose properties re-query the source on each access. Untitled categories
 * supply the uncategorized items; titled ones become Category objects.
 */
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;



namespace ElbeRix.Flow.Client.Presenter.Home
{
	public class Menu 
	{
		public Menu(IHomeViewQuerist source, MenuId menuId)
		{
			Source = source;
			MenuId = menuId;
		}

		public MenuId MenuId { get; }

		private IHomeViewQuerist Source { get; }

		public string Title => Source.TitleOfMenu(MenuId);

		public override bool Equals(object obj)
		{
			return obj is Menu menu && menu.MenuId.Equals(MenuId);
		}

		public override int GetHashCode() => MenuId.GetHashCode();

		/// <summary>
		/// Only the first untitled category is used; e.g. categories 1 untitled, 2 titled, 3
		/// untitled give category 1's items here, and none gives an empty list.
		/// </summary>
		public IEnumerable<Either<Workflow, Inbox>> UncategorizedItems => 
			Source.CategoriesInMenu(MenuId)
				.FirstOrNone(categoryId => Source.TitleOfCategory(MenuId, categoryId).IsNone())
				.Select(categoryId => new Category(Source, MenuId, categoryId).Items)
				.Otherwise(Enumerable.Empty<Either<Workflow, Inbox>>());

		public IEnumerable<Category> Categories =>
			Source.CategoriesInMenu(MenuId)
				.Where(categoryId => Source.TitleOfCategory(MenuId, categoryId).IsSome())
				.Select(categoryId => new Category(Source, MenuId, categoryId));

		/// <summary>
		/// Uncategorized items come first, then each titled category's items in order.
		/// </summary>
		public IEnumerable<Either<Workflow, Inbox>> AllItems()
		{
			return UncategorizedItems.Concat(Categories.SelectMany(c => c.Items));
		}
	}
}
