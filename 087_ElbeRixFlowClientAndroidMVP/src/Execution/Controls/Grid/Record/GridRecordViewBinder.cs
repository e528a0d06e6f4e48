/*
 * Connects a GridRecordView to its record presenter. The base binder gets the presenter,
 * ResourceId names the layout to inflate, and Bind hands the presenter to the view through Inject.
 */
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Record;

namespace ElbeRix.Flow.Client.Android.MVP.Execution.Controls.Grid.Record
{
    internal class GridRecordViewBinder : ControlBinder<GridRecordView>
    {
        private readonly IGridRecordPresenter _presenter;

        public GridRecordViewBinder(IGridRecordPresenter presenter) 
            : base(presenter)
        {
            _presenter = presenter;
        }

        public override int ResourceId => Resource.Layout.Item_Control_Grid_RecordView;

        protected override void Bind(GridRecordView view)
            => view.Inject(_presenter);


    }
}
