/*
 * Binds a CameraView: the constructor passes the presenter to the base and keeps it, and Bind
 * injects it into a view built from control_camera.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Camera;

public class CameraViewBinder : ControlBinder<CameraView>
{
    private readonly ICameraPresenter _presenter;

    public CameraViewBinder(ICameraPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.control_camera;

    protected override void Bind(CameraView view) => view.Inject(_presenter);
}
