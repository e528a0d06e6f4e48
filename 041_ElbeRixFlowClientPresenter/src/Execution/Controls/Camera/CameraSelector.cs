/*
 * Hands the camera presenter to an IControlMapper visitor by calling its Camera method, so callers
 * get a mapper-specific result.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera
{
    public class CameraSelector : IControlSelector
    {
        private readonly ICameraPresenter _presenter;

        public CameraSelector(ICameraPresenter presenter)
        {
            _presenter = presenter;
        }

        public T Select<T>(IControlMapper<T> mapper) => mapper.Camera(_presenter);
    }
}
