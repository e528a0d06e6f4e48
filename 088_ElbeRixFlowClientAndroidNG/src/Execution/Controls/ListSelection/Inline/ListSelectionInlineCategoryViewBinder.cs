/*
 * Pairs an inline category presenter with its view. ResourceId names the layout for the control,
 * and Bind passes the stored presenter to the view's Inject, which starts the presenter's
 * initialize command.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Inline;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListSelection.Inline;

public class ListSelectionInlineCategoryViewBinder : ControlBinder<ListSelectionInlineCategoryView>
{
    private readonly IListSelectionInlineCategoryPresenter _presenter;

    public ListSelectionInlineCategoryViewBinder(IListSelectionInlineCategoryPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.control_list_selection_inline_category;

    protected override void Bind(ListSelectionInlineCategoryView view) => view.Inject(_presenter);
}
