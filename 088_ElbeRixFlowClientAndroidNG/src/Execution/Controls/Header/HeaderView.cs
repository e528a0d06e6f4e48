/*
 * Shows a heading of a step: Inject stores the presenter and starts its OnInitialize, and
 * Initialize sets the heading text.
 */
using Android.Content;
using Android.Util;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Header;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Header;

/// <summary>
/// A heading in the step.
/// </summary>
public class HeaderView : ControlBase, IHeaderView
{
    private IHeaderPresenter _presenter = null!;

    public HeaderView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    protected override IControlPresenter ControlPresenter => _presenter;

    public void Inject(IHeaderPresenter presenter)
    {
        _presenter = presenter;
        // Started after the field is set, because ControlPresenter returns this field and it is
        // null until Inject runs.
        _presenter.OnInitialize.Start();
    }

    public void Initialize(string value) => this.TextView(Resource.Id.headerValue).Text = value;
}
