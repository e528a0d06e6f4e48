/*
 * Common base for list presentation entries. IsCategory lets a view choose between the category
 * and row layouts.
 */
namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls.ListPresentation
{
    public abstract class ListPresentationListItemViewModel
    {
        public abstract bool IsCategory { get; }
    }
}
