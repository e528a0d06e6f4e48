/*
 * Presents a plain header by giving the view the querist's text at initialization; it keeps no
 * other state.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Header {
    public class HeaderPresenter : ControlPresenter<IHeaderView>, IHeaderPresenter {
        readonly IHeaderQuerist _querist;

        public HeaderPresenter(IHeaderQuerist querist)
            => _querist = querist;

        public override void Initialize(IHeaderView view)
            => view.Initialize(_querist.Text());
    }
}
