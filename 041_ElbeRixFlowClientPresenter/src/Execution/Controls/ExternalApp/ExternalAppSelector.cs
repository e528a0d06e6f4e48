/*
 * Passes the external app presenter to mapper.ExternalApp, so an IControlMapper visitor picks its
 * external app result.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ExternalApp
{
    public class ExternalAppSelector : IControlSelector
    {
        private readonly IExternalAppPresenter _presenter;

        public ExternalAppSelector(IExternalAppPresenter presenter)
        {
            _presenter = presenter;
        }

        public T Select<T>(IControlMapper<T> mapper) => mapper.ExternalApp(_presenter);
    }
}
