/*
 * Pairs an inline item presenter with the check box item view. ResourceId names the multi layout,
 * and Bind passes the stored presenter to the view's Inject, which starts the presenter's
 * initialize command.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Inline;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListSelection.Inline;

public class ListSelectionInlineItemMultiViewBinder : ControlBinder<ListSelectionInlineItemMultiView>
{
    private readonly IListSelectionInlineItemPresenter _presenter;

    public ListSelectionInlineItemMultiViewBinder(IListSelectionInlineItemPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.control_list_selection_inline_item_multi;

    protected override void Bind(ListSelectionInlineItemMultiView view) => view.Inject(_presenter);
}
