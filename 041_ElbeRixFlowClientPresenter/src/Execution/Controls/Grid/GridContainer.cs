/*
 * Pairs a grid table presenter with the querist it reads from; both are set once in the
 * constructor and exposed read-only.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid {

    public struct GridContainer {

        public GridContainer(IGridTablePresenter presenter, IGridTableQuerist querist) {
            Presenter = presenter;
            Querist = querist;
        }

        public IGridTablePresenter Presenter { get; }
        public IGridTableQuerist Querist { get; }
    }
}
