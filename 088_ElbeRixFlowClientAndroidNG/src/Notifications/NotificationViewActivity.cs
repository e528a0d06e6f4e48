/*
 * Reads notification details from the launching intent, hands them to a presenter, and then moves
 * the user to whichever screen the presenter picks. OnCreate reads three strings from a nested
 * extras bundle and parses them into an optional NotificationData. It then asks ViewInjector to
 * inject. Inject enrols this view with the presenter and passes the parsed data to
 * OnHandleNotification along with a dialog viewer. The presenter answers through the Transition
 * methods, and each of these starts its target activity in a fresh task. OnDestroy releases the
 * enrolment made in Inject.
 */
using System;
using Android.App;
using Android.Content;
using AndroidX.AppCompat.App;
using ElbeRix.Flow.Client.Android.NG.Execution;
using ElbeRix.Flow.Client.Android.NG.Home;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Dialog;
using ElbeRix.Flow.Client.Android.NG.Unconnected;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Notification;
using ElbeRix.Flow.Client.Presenter.Shared;
using Android.OS;
using Android.Runtime;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Notifications
{
    /// <summary>
    /// The first three keys name values inside a nested bundle, and NotificationBundleKey is the
    /// extra under which that nested bundle sits in the intent.
    /// </summary>
    public static class NotificationViewBundleKeys
    {
        public static string ExecutionIdKey => "se.elberix.flow.NOTIFICATION_EXECUTION_ID";

        public static string NotificationTypeKey => "se.elberix.flow.NOTIFICATION_TYPE";

        public static string NotificationHelpRequestIdKey => "se.elberix.flow.NOTIFICATION_HELP_REQUEST_ID";

        public static string NotificationBundleKey = "se.elberix.flow.NOTIFICATION_BUNDLE_KEY";
    }

    [Activity(Label = "@string/app_name", Theme = "@style/Theme.Splash", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait, NoHistory = false, LaunchMode = global::Android.Content.PM.LaunchMode.SingleTask)]
    public class NotificationViewActivity : AppCompatActivity, INotificationView
    {
        private readonly SingleUse<Unenroller> _presenterUnenroller = new SingleUse<Unenroller>();
        private INotificationViewPresenter _presenter;

        /// <summary>
        /// Starts empty and stays empty when the nested bundle is absent or TryParse fails, so the
        /// presenter can still be handed a value.
        /// </summary>
        private IMaybe<NotificationData> _notificationData = Actually.No<NotificationData>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // With no extras, or no nested bundle, Bundle.Empty is used, so each GetString below
            // returns its string.Empty default.
            var extra = Intent?.Extras?.ContainsKey(NotificationViewBundleKeys.NotificationBundleKey) == true
                ? Intent.Extras.GetBundle(NotificationViewBundleKeys.NotificationBundleKey)
                : Bundle.Empty;

            if (NotificationDataParser.TryParse(extra.GetString(NotificationViewBundleKeys.ExecutionIdKey, string.Empty),
                                                extra.GetString(NotificationViewBundleKeys.NotificationTypeKey, string.Empty),
                                                extra.GetString(NotificationViewBundleKeys.NotificationHelpRequestIdKey, string.Empty),
                                                out var data))
            {
                _notificationData = data.ToSome();
            }

            // Parsing comes before this call so that _notificationData is already set when Inject
            // passes it to the presenter.
            ViewInjector.Instance.Inject(this);
        }

        public void Inject(INotificationViewPresenter presenter)
        {
            // The unenroller is kept so that OnDestroy can undo this enrolment.
            _presenterUnenroller.Put(presenter.Enrol(this));
            _presenter = presenter;

            _presenter.OnHandleNotification.Run(_notificationData, new DialogViewer(this));
        }

        public void TransitionToLoggedInView()
        {
            StartNewActivity(typeof(HomeNavControllerActivity), Bundle.Empty);
        }

        public void TransitionToUnconnectedView()
        {
            StartNewActivity(typeof(UnconnectedViewActivity), Bundle.Empty);
        }

        public void TransitionToExecutionView(Guid guid)
        {
            // The Guid is written under the home view's ExecutionIdKey, not under
            // NotificationViewBundleKeys.ExecutionIdKey.
            var bundleBuilder = new BundleBuilder().WithGuid(HomeViewBundleKeys.ExecutionIdKey, guid);
            StartNewActivity(typeof(ExecutionActivity), bundleBuilder.Build());
        }

        public void TransitionToHomeView()
        {
            StartNewActivity(typeof(HomeNavControllerActivity), Bundle.Empty);
        }

        private void StartNewActivity(Type type, Bundle bundle)
        {
            var intent = new Intent(this, type);
            // NewTask with ClearTask makes the target the root of a new task and removes the
            // activities already in it, so Back does not return to this screen.
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask | ActivityFlags.ClearTask);
            intent.PutExtras(bundle);
            StartActivity(intent);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _presenterUnenroller.Do(u => u.Unenrol());
        }
    }
}
