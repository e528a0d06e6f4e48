/*
 * Pairs a list presentation item presenter with its view. ResourceId names the layout for the
 * control, and Bind passes the stored presenter to the view's Inject, which starts the presenter's
 * initialize command.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Item;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListPresentation.Item;

public class ListPresentationItemViewBinder : ControlBinder<ListPresentationItemView>
{
    private readonly IListPresentationItemPresenter _presenter;

    public ListPresentationItemViewBinder(IListPresentationItemPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.control_list_presentation_item;

    protected override void Bind(ListPresentationItemView view) => view.Inject(_presenter);
}
