/*
 * Connects the GPS control layout to its presenter: ResourceId names the layout and Bind injects
 * the stored presenter into the view.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Gps;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Gps;

public class GpsViewBinder : ControlBinder<GpsView>
{
    private readonly IGpsPresenter _presenter;

    public GpsViewBinder(IGpsPresenter presenter)
        : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.GpsView;

    protected override void Bind(GpsView view)
    {
        view.Inject(_presenter);
    }
}
