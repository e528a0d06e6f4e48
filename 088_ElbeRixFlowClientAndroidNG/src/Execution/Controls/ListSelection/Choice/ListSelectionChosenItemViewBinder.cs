/*
 * Pairs a chosen item presenter with its view. ResourceId names the layout for the control, and
 * Bind passes the stored presenter to the view's Inject, which starts the presenter's initialize
 * command.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Choice;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListSelection.Choice;

public class ListSelectionChosenItemViewBinder : ControlBinder<ListSelectionChosenItemView>
{
    private readonly IListSelectionChosenItemPresenter _presenter;

    public ListSelectionChosenItemViewBinder(IListSelectionChosenItemPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.control_list_selection_chosen_item;

    protected override void Bind(ListSelectionChosenItemView view) => view.Inject(_presenter);
}
