/*
 * Base for grid cell presenters. View starts as Uninitialized. Enrol replaces it with the given
 * view, tied to a fresh EnrolmentState through a check on IsEnrolled. It returns an Unenroller
 * over that same state.
 */
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells {
    public abstract class GridCellPresenter<TView> {
        protected GridCellPresenter() {
            View = Uninitialized.Of<TView>();
        }

        public Unenroller Enrol(TView view) {
            var state = new EnrolmentState();
            View = Initialized.Of(view, () => state.IsEnrolled);
            return new Unenroller(state);
        }

        protected IIndirect<TView> View { get; private set; }
    }
}
