/*
 * Shows a fixed text in a step. Inject stores the presenter and starts its initialization;
 * Initialize sets the text and whether it can take focus.
 */
using Android.Content;
using Android.Util;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.StaticText;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.StaticText;

/// <summary>
/// A text shown in the step.
/// </summary>
public class StaticTextView : ControlBase, IStaticTextView
{
    private IStaticTextPresenter _presenter = null!;

    public StaticTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    protected override IControlPresenter ControlPresenter => _presenter;

    public void Inject(IStaticTextPresenter presenter)
    {
        _presenter = presenter;
        _presenter.OnInitialize.Start();
    }

    public void Initialize(string value, bool focusable)
    {
        var text = this.TextView(Resource.Id.staticTextValue);
        text.Text = value;
        // When the presenter asks for it, the text can receive keyboard or D-pad focus.
        text.Focusable = focusable;
    }
}
