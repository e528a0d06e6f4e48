/*
 * Pairs a list presentation prompt presenter with its view. ResourceId names the layout for the
 * control, and Bind passes the stored presenter to the view's Inject, which starts the presenter's
 * initialize command.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Prompt;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListPresentation.Prompt;

public class ListPresentationPromptViewBinder : ControlBinder<ListPresentationPromptView>
{
    private readonly IListPresentationPromptPresenter _presenter;

    public ListPresentationPromptViewBinder(IListPresentationPromptPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.control_list_presentation_prompt;

    protected override void Bind(ListPresentationPromptView view) => view.Inject(_presenter);
}
