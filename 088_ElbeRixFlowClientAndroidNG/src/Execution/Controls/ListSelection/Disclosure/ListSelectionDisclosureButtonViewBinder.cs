/*
 * Pairs a disclosure button presenter with its view. ResourceId names the layout for the control,
 * and Bind passes the stored presenter to the view's Inject, which starts the presenter's
 * initialize command.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Disclosure;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListSelection.Disclosure;

public class ListSelectionDisclosureButtonViewBinder : ControlBinder<ListSelectionDisclosureButtonView>
{
    private readonly IListSelectionDisclosureButtonPresenter _presenter;

    public ListSelectionDisclosureButtonViewBinder(IListSelectionDisclosureButtonPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.control_list_selection_disclosure;

    protected override void Bind(ListSelectionDisclosureButtonView view) => view.Inject(_presenter);
}
