/*
 * Turns a Menu into item view models grouped by section for display. The constructor builds
 * Content once: a container of uncategorized items comes first if there are any, then one
 * container per category in the menu's order. Each item gets click and contextual-click callbacks
 * that receive the clicked entry, with a workflow paired to this menu's MenuId. Items flattens
 * Content back into one sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class MenuViewModel
    {
        private readonly Menu _menu;
        private readonly Action<Either<(Workflow, MenuId), Inbox>> _onClick;
        private readonly Action<Either<(Workflow, MenuId), Inbox>> _onContextualClick;

        public MenuViewModel(Menu menu, Action<Either<(Workflow, MenuId), Inbox>> onClick, Action<Either<(Workflow, MenuId), Inbox>> onContextualClick)
        {
            _menu = menu;
            _onClick = onClick;
            _onContextualClick = onContextualClick;
            // This must run after _menu is assigned, because ItemsAsViewModels reads MenuId (that
            // is, _menu.MenuId) while it builds its list.
            Content = SectionSeparateItems(menu);
        }

        public string Title => _menu.Title;
        public MenuId MenuId => _menu.MenuId;

        public IReadOnlyCollection<MenuContainerViewModel> Content { get; }

        public IEnumerable<MenuItemViewModel> Items => Content.SelectMany(c => c.Items);

        private IReadOnlyCollection<MenuContainerViewModel> SectionSeparateItems(Menu menu)
        {
            // Helper function to convert menu items to MenuItemViewModels
            IReadOnlyCollection<MenuItemViewModel> ItemsAsViewModels(IEnumerable<Either<Workflow, Inbox>> categoryItems) => categoryItems.Select(i =>
            {
                // A workflow becomes (workflow, MenuId) so the callbacks know which menu it came
                // from, and an inbox passes through unchanged. The value is built once per item
                // and shared by both callbacks.
                var either = i.Match<Either<(Workflow, MenuId), Inbox>>(x => (x, MenuId), y => y);
                return new MenuItemViewModel(i, () => _onClick(either), () => _onContextualClick(either));
            }).ToList();

            // we need to maintain the order as they are in menu (i.e UncategorizedItems before Categories)
            var uncategorizedContainerCollection = new System.Collections.ObjectModel.Collection<MenuContainerViewModel>();

            // With no uncategorized items, no headerless container is added, so Content is empty
            // when the menu also has no categories.
            if (menu.UncategorizedItems.Any())
            {
                // The category is none, so this container has no category header.
                uncategorizedContainerCollection.Add(new MenuContainerViewModel(Actually.No<CategoryViewModel>(), ItemsAsViewModels(menu.UncategorizedItems)));
            }

            foreach (var container in menu.Categories)
            {
                uncategorizedContainerCollection.Add(new MenuContainerViewModel(new CategoryViewModel(container).ToSome(), ItemsAsViewModels(container.Items)));
            }

            return uncategorizedContainerCollection;
        }
    }
}
