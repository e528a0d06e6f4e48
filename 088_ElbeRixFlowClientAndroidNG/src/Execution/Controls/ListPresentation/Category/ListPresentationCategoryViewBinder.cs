/*
 * Binds a ListPresentationCategoryView to its presenter: the constructor passes the presenter to
 * the ControlBinder base and keeps it, ResourceId names the control_list_presentation_category
 * layout, and Bind hands it to the view's Inject.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Category;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListPresentation.Category;

public class ListPresentationCategoryViewBinder : ControlBinder<ListPresentationCategoryView>
{
    private readonly IListPresentationCategoryPresenter _presenter;

    public ListPresentationCategoryViewBinder(IListPresentationCategoryPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.control_list_presentation_category;

    protected override void Bind(ListPresentationCategoryView view) => view.Inject(_presenter);
}
