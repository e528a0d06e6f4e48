/*
 * Connects a grid record presenter to its view. The binder names the record layout resource, and
 * binding hands the stored presenter to the view through Inject.
 */
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Record;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid.Record
{
    class GridRecordViewBinder : ControlBinder<GridRecordView>
    {
        private readonly IGridRecordPresenter _presenter;

        public GridRecordViewBinder(IGridRecordPresenter presenter) : base(presenter)
        {
            _presenter = presenter;
        }

        public override int ResourceId => Resource.Layout.control_content_grid_record;

        /// <summary>
        /// The presenter is passed to the base constructor and also kept here, because Bind needs
        /// the typed interface.
        /// </summary>
        protected override void Bind(GridRecordView view)
        {
            view.Inject(_presenter);
        }
    }
}
