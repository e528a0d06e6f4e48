/*
 * Pairs a list presentation list presenter with its view. ResourceId names the layout for the
 * control, and Bind passes the stored presenter to the view's Inject, which starts the presenter's
 * initialize command.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.List;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListPresentation.List;

public class ListPresentationListViewBinder : ControlBinder<ListPresentationListView>
{
    private readonly IListPresentationListPresenter _presenter;

    public ListPresentationListViewBinder(IListPresentationListPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.control_list_presentation_list;

    protected override void Bind(ListPresentationListView view) => view.Inject(_presenter);
}
