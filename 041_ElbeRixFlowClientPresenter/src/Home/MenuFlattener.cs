/*
 * Turns a menu collection into a flat sequence of display rows: menu headers, category headers,
 * and workflow or inbox items. Flatten drops menus that have no items at all. When exactly one
 * menu remains, its items are shown without a menu header. Otherwise each menu gives its header,
 * followed by its items when the caller's isMenuOpen returns true. FlattenedMenu instead yields
 * one row group per menu and keeps empty menus.
 */
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Client.Presenter.Home
{
    public static class MenuFlattener
    {
        public static IEnumerable<FlattenedMenuRow> Flatten(MenuCollection menuCollection, Func<Menu, bool> isMenuOpen)
        {
            var nonEmptyMenus = menuCollection.Menus.Where(HasContents).ToList();
            // Example: with menus A (empty), B (open) and C (closed), the result is B's header and
            // items, then C's header alone; if only B had items, just B's items would appear.
            return nonEmptyMenus.Count() == 1 ? 
                ItemsForMenu(nonEmptyMenus.First()) : 
                nonEmptyMenus.SelectMany(m => isMenuOpen(m) ? HeaderAndItemsForMenu(m) : HeaderForMenu(m).Yield());
        }

        private static FlattenedMenuRow HeaderForMenu(Menu menu)
        {
            return new FlattenedMenuRow(menu);
        }

        public static IEnumerable<IEnumerable<FlattenedMenuRow>> FlattenedMenu(MenuCollection menuCollection, Func<Menu, bool> isMenuOpen)
        {
            return menuCollection.Menus.Select(m => isMenuOpen(m) ? 
                HeaderForMenu(m).Yield().Concat(ItemsForMenu(m)): 
                HeaderForMenu(m).Yield());
        }

        private static bool HasContents(Menu menu)
        {
            return menu.UncategorizedItems.Any() ||
                   menu.Categories.SelectMany(c => c.Items).Any();
        }

        public static IEnumerable<FlattenedMenuRow> ItemsForMenu(Menu menu)
        {
            // Uncategorized items come first, then each category's header row followed by that
            // category's items.
            return menu.UncategorizedItems.Select(Item).Concat(menu.Categories.SelectMany(ItemsForCategory));
        }

        private static IEnumerable<FlattenedMenuRow> ItemsForCategory(Category category)
        {
            return new FlattenedMenuRow(category).Yield().Concat(category.Items.Select(Item));
        }

        private static IEnumerable<FlattenedMenuRow> HeaderAndItemsForMenu(Menu menu)
        {
            return HeaderForMenu(menu).Yield().Concat(ItemsForMenu(menu));
        }

        private static FlattenedMenuRow Item(Either<Workflow,Inbox> workflowOrInbox)
        {
            return workflowOrInbox.Match(
                (Workflow workflow) => new FlattenedMenuRow(workflow),
                (Inbox inbox) => new FlattenedMenuRow(inbox));
        }
    }
}
