/*
 * Hosts a list selection on the whole screen. OnCreate sets the list layout and hands the list
 * instance id from the intent to the view injector. Inject wires the presenter to the layout's
 * root list view, and OnDestroy unenrols it again.
 */
using Android.App;
using Android.OS;
using Android.Views;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListSelection.List;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.List;
using ElbeRix.Flow.Client.Presenter.Scanner;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListSelection.Fullscreen
{
    /// <summary>
    /// A list of a step to pick from, on the whole screen; the list closes it when the pick is done.
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppTheme.Execution", WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden)]
    public class ListSelectionFullscreenActivity : EjectableLoggedInActivity
    {
        /// <summary>
        /// Holds the unenroller returned by Enrol in Inject until OnDestroy uses it.
        /// </summary>
        private readonly SingleUse<Unenroller> _presenterUnenroller = new SingleUse<Unenroller>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.control_list_selection_list);
            base.OnCreate(savedInstanceState);

            // The starting intent must carry the list instance id under ListInstanceIdKey.
            var instanceId = new ListSelectionInstanceId(Intent.Extras.GetString(ExecutionBundleKeys.ListInstanceIdKey));
            ViewInjector.Instance.Inject(instanceId, this);
        }

        public void Inject(IListSelectionListPresenter presenter, IExternalScanner externalScanner, PermissionHandler permissionHandler)
        {
            // The cast needs the root of control_list_selection_list to be a
            // ListSelectionListView; if it is not, the cast throws InvalidCastException.
            var view = (ListSelectionListView)ContentView;
            // Enrolment happens before view.Inject starts the presenter's initialize command.
            _presenterUnenroller.Put(presenter.Enrol(view));
            view.Inject(presenter);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _presenterUnenroller.Do(u => u.Unenrol());
        }
    }
}
