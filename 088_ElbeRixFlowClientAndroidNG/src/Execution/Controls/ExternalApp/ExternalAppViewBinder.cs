/*
 * Binds an ExternalAppView: the constructor passes the presenter to the ControlBinder base and
 * keeps it together with an icon resolver. ResourceId names control_external_app, and Bind hands
 * both to the view's Inject.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ExternalApp;
using ElbeRix.Flow.Client.Android.NG.Shared.Graphics;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ExternalApp;

public class ExternalAppViewBinder : ControlBinder<ExternalAppView>
{
    private readonly IExternalAppPresenter _presenter;
    private readonly IIconResolver _iconResolver;

    public ExternalAppViewBinder(IExternalAppPresenter presenter, IIconResolver iconResolver) : base(presenter)
    {
        _presenter = presenter;
        _iconResolver = iconResolver;
    }

    public override int ResourceId => Resource.Layout.control_external_app;

    protected override void Bind(ExternalAppView view) => view.Inject(_presenter, _iconResolver);
}
