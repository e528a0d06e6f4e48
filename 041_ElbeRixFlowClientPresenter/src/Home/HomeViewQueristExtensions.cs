/*
 * Menu queries over the querist: whether any menu exists, and finding an inbox by walking every
 * menu's uncategorized items and titled categories and keeping the Right side of each item.
 */
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Client.Presenter.Home
{
	public static class HomeViewQueristExtensions
	{
		public static bool HasAnyMenus(this IHomeViewQuerist querist) => querist.MenuIds.Any();

		public static IMaybe<Inbox> FindInbox(this IHomeViewQuerist querist, Guid inboxId)
		{
			var availableItems = new MenuCollection(querist).Menus.SelectMany(FindInboxes);
			// Id converts implicitly to Guid, so raw Guids are compared; the first match in menu
			// order wins.
			return availableItems.FirstOrNone(i => i.Id == inboxId);
		}

		private static IEnumerable<Inbox> FindInboxes(Menu menu)
		{
			return menu.UncategorizedItems.Choose(x => x.Right()).Concat(menu.Categories.SelectMany(FindInboxes));
		}

		private static IEnumerable<Inbox> FindInboxes(Category category)
		{
			return category.Items.Choose(x => x.Right());
		}
	}
}
