/*
 * Shows the prompt of a read-only list. Inject stores the presenter and starts its initialize
 * command, and Initialize writes the prompt text into the layout's text view.
 */
using Android.Content;
using Android.Util;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Prompt;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListPresentation.Prompt;

/// <summary>
/// The prompt of a list that is only shown.
/// </summary>
public class ListPresentationPromptView : ControlBase, IListPresentationPromptView
{
    /// <summary>
    /// Null until Inject runs; ControlPresenter returns it.
    /// </summary>
    private IListPresentationPromptPresenter _presenter = null!;

    public ListPresentationPromptView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    protected override IControlPresenter ControlPresenter => _presenter;

    public void Inject(IListPresentationPromptPresenter presenter)
    {
        _presenter = presenter;
        _presenter.OnInitialize.Start();
    }

    /// <summary>
    /// Each call overwrites the prompt shown before.
    /// </summary>
    public void Initialize(string prompt) => this.TextView(Resource.Id.listPresentationPromptText).Text = prompt;
}
