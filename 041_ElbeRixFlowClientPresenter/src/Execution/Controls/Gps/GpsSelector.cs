/*
 * Routes a control mapper to its GPS case: Select passes the held presenter to mapper.Gps and
 * returns whatever the mapper builds.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Gps {
    public class GpsSelector : IControlSelector {
        private readonly IGpsPresenter _presenter;

        public GpsSelector(IGpsPresenter presenter) {
            _presenter = presenter;
        }

        public T Select<T>(IControlMapper<T> mapper) {
            return mapper.Gps(_presenter);
        }
    }
}
