/*
 * Pairs a list selection list presenter with its view. ResourceId names the list layout, and Bind
 * passes the stored presenter to the view's Inject, which starts the presenter's initialize
 * command.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.List;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListSelection.List;

public class ListSelectionListViewBinder : ControlBinder<ListSelectionListView>
{
    private readonly IListSelectionListPresenter _presenter;

    public ListSelectionListViewBinder(IListSelectionListPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.control_list_selection_list;

    protected override void Bind(ListSelectionListView view) => view.Inject(_presenter);
}
