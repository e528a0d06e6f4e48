/*
 * Presents one row of up to two images: it initializes the view with both items, then redraws an
 * item's selection whenever that item's signal fires.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection.Row {

    public class ImageSelectionRowPresenter : ControlPresenter<IImageSelectionRowView>,
            IImageSelectionRowPresenter {

        private readonly IImageSelectionRowQuerist _querist;

        public ImageSelectionRowPresenter(IImageSelectionRowQuerist querist,
                                          ISubscribable leftSelectnessChanged,
                                          ISubscribable rightSelectnessChanged) {
            _querist = querist;
            leftSelectnessChanged.Subscribe(() => LeftSelectnessChanged());
            rightSelectnessChanged.Subscribe(() => RightSelectnessChanged());
        }

        private void LeftSelectnessChanged() {
            // LeftItem builds a fresh item, so the view gets the selection as the querist reports
            // it now.
            View.Post(v => v.UpdateLeftItemSelectness(_querist.LeftItem()));
        }

        private void RightSelectnessChanged() {
            // A right-item signal does nothing when the row has no right item, since RightItem
            // returns none.
            _querist.RightItem().IfSome(item => View.Post(v => v.UpdateRightItemSelectness(item)));
        }

        public override void Initialize(IImageSelectionRowView view) {
            view.Initialize(_querist.LeftItem(), _querist.RightItem());
        }
    }
}
