/*
 * Category header entry in a presented list. It holds only a title and reports IsCategory as true,
 * so views can tell it apart from row entries.
 */
namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls.ListPresentation
{
    public class ListPresentationListCategoryViewModel : ListPresentationListItemViewModel
    {
        public ListPresentationListCategoryViewModel(string title)
        {
            Title = title;
        }

        public string Title { get; }
        public override bool IsCategory => true;
    }
}
