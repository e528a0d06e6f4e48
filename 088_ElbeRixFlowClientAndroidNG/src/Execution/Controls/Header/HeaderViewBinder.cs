/*
 * Binds a HeaderView: the presenter goes to the base and is kept, and Bind injects it into a view
 * from control_header.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Header;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Header;

public class HeaderViewBinder : ControlBinder<HeaderView>
{
    private readonly IHeaderPresenter _presenter;

    public HeaderViewBinder(IHeaderPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.control_header;

    protected override void Bind(HeaderView view) => view.Inject(_presenter);
}
