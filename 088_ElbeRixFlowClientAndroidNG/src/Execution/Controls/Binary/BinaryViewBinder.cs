/*
 * Control binder for binary controls. It keeps the binary presenter, names the binary item layout
 * as its resource, and injects the presenter into each BinaryView it binds.
 */
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Binary;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Binary
{
    internal class BinaryViewBinder : ControlBinder<BinaryView>
    {
        public BinaryViewBinder(IBinaryPresenter presenter) : base(presenter)
        {
            // The base class also receives the presenter. This typed copy keeps the
            // IBinaryPresenter interface that Bind passes on.
            Presenter = presenter;
        }

        public override int ResourceId => Resource.Layout.Item_Control_Binary;

        private IBinaryPresenter Presenter { get; }

        protected override void Bind(BinaryView view)
        {
            view.Inject(Presenter);
        }
    }
}
