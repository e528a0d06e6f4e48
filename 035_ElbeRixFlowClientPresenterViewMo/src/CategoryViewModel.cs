/*
 * Wraps a Category and exposes only its title for display.
 */
using ElbeRix.Flow.Client.Presenter.Home;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class CategoryViewModel
    {
        private readonly Category _category;

        public CategoryViewModel(Category category)
        {
            _category = category;
        }

        public string Title => _category.Title;
    }
}
