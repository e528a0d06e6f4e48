/*
 * Wraps a header presenter so a control mapper can dispatch on it through the mapper's Header
 * method.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Header {

    public class HeaderSelector : IControlSelector {
        readonly IHeaderPresenter _presenter;

        public HeaderSelector(IHeaderPresenter presenter)
            => _presenter = presenter;

        public T Select<T>(IControlMapper<T> mapper)
            => mapper.Header(_presenter);
    }
}
