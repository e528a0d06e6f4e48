/*
 * Supplies the link layout and hands the presenter to each bound LinkView, whose Inject stores it
 * and starts the presenter's initialization.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Link;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Link
{
    public class LinkViewBinder : ControlBinder<LinkView>
    {
        private readonly ILinkPresenter _presenter;

        public LinkViewBinder(ILinkPresenter presenter) : base(presenter)
        {
            _presenter = presenter;
        }

        public override int ResourceId => Resource.Layout.Item_Control_Link;
        protected override void Bind(LinkView view) => view.Inject(_presenter);
    }
}
