/*
 * Groups menu item view models under an optional category.
 */
using ElbeRix.Framework.Util;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class MenuContainerViewModel
    {
        private readonly IMaybe<CategoryViewModel> _category;
        public IReadOnlyCollection<MenuItemViewModel> Items { get; }

        public MenuContainerViewModel(IMaybe<CategoryViewModel> category, IReadOnlyCollection<MenuItemViewModel> items)
        {
            _category = category;
            Items = items;
        }

        public bool HasCategory => _category.IsSome();
        /// <summary>
        /// This returns the category title when a category is present, and an empty string
        /// otherwise, so callers should check HasCategory to tell these cases apart.
        /// </summary>
        public string Title => _category.Match(
            c => c.Title,
            () => string.Empty);
    }
}
