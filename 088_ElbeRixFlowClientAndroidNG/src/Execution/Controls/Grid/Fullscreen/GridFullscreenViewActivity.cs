/*
 * Shows a grid of a step on its own screen. OnCreate sets the table layout, reads the grid's
 * instance id from the intent and hands the activity to ViewInjector. Inject enrols the activity
 * with its presenter and starts OnInitialize. Initialize enrols the table view with the table
 * presenter and injects it. The two Unenroller holders keep these enrolments until OnDestroy
 * releases them.
 */
using Android.App;
using Android.OS;
using Android.Views;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Fullscreen;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Presenter.Scanner;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid.Fullscreen
{
    /// <summary>
    /// A grid of a step shown with all its rows on the whole screen.
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppTheme.Execution")]
    public class GridFullscreenViewActivity : EjectableLoggedInActivity, IGridFullscreenView
    {
        private readonly SingleUse<Unenroller> _presenterUnenroller = new SingleUse<Unenroller>();
        private readonly SingleUse<Unenroller> _tableUnenroller = new SingleUse<Unenroller>();
        private IGridFullscreenViewPresenter _presenter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.control_content_grid_table);
            base.OnCreate(savedInstanceState);

            // The activity must be started with the grid instance id as a string extra under
            // GridInstanceIdKey.
            var instanceId = new GridInstanceId(Intent.Extras.GetString(ExecutionBundleKeys.GridInstanceIdKey));
            ViewInjector.Instance.Inject(instanceId, this);
        }

        public void Inject(IGridFullscreenViewPresenter presenter, IExternalScanner externalScanner)
        {
            _presenter = presenter;
            // Enrolled before OnInitialize starts, and the returned Unenroller is held for
            // OnDestroy.
            _presenterUnenroller.Put(presenter.Enrol(this));
            _presenter.OnInitialize.Start();
        }

        public void Initialize(IGridTablePresenter tablePresenter, bool supportsScanning)
        {
            // The cast needs ContentView to be a GridTableView; any other view throws
            // InvalidCastException.
            var table = (GridTableView)ContentView;
            _tableUnenroller.Put(tablePresenter.Enrol(table));
            table.Inject(tablePresenter);
        }

        public void Close() => Finish();

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The table's enrolment is released before the presenter's, the reverse of the order
            // in which they were made.
            _tableUnenroller.Do(u => u.Unenrol());
            _presenterUnenroller.Do(u => u.Unenrol());
        }
    }
}
