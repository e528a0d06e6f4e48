/*
 * Pairs an inline item presenter with the radio button item view. ResourceId names the single
 * layout, and Bind passes the stored presenter to the view's Inject, which starts the presenter's
 * initialize command.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Inline;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListSelection.Inline;

public class ListSelectionInlineItemSingleViewBinder : ControlBinder<ListSelectionInlineItemSingleView>
{
    private readonly IListSelectionInlineItemPresenter _presenter;

    public ListSelectionInlineItemSingleViewBinder(IListSelectionInlineItemPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.control_list_selection_inline_item_single;

    protected override void Bind(ListSelectionInlineItemSingleView view) => view.Inject(_presenter);
}
