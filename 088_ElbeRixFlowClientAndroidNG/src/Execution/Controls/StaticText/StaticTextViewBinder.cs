/*
 * Binds the static text layout to a StaticTextView, keeping the presenter in its own interface
 * type so that Bind can pass it to the view's Inject.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.StaticText;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.StaticText;

public class StaticTextViewBinder : ControlBinder<StaticTextView>
{
    private readonly IStaticTextPresenter _presenter;

    public StaticTextViewBinder(IStaticTextPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.control_static_text;

    protected override void Bind(StaticTextView view) => view.Inject(_presenter);
}
