/*
 * Pairs a list selection prompt presenter with its view. ResourceId names the layout for the
 * control, and Bind passes the stored presenter to the view's Inject, which starts the presenter's
 * initialize command.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Prompt;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListSelection.Prompt;

public class ListSelectionPromptViewBinder : ControlBinder<ListSelectionPromptView>
{
    private readonly IListSelectionPromptPresenter _presenter;

    public ListSelectionPromptViewBinder(IListSelectionPromptPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.control_list_selection_prompt;

    protected override void Bind(ListSelectionPromptView view) => view.Inject(_presenter);
}
