/*
 * Handles a launch that carries notification data. It reads an execution id, a notification type
 * and a help-request id from a nested bundle in the launching intent, parses them and passes the
 * result, or nothing, to the presenter. ViewInjector calls Inject at the end of OnCreate, which
 * enrols the activity and runs the presenter's notification handling. The presenter then picks one
 * of the transition methods, each of which starts its screen in a fresh task.
 */
using System;
using Android.App;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Notification;

namespace ElbeRix.Flow.Client.Android.MVP.Notification
{
    [Activity(Label = "@string/app_name", Theme = "@style/Theme.Splash", 
        ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait, NoHistory = false,
        LaunchMode = global::Android.Content.PM.LaunchMode.SingleTask) ]
    public class NotificationViewActivity : AndroidX.AppCompat.App.AppCompatActivity, INotificationView
    {
        /// <summary>
        /// Stays empty unless parsing succeeds, so a missing bundle or unparsable values reach the
        /// presenter as no data.
        /// </summary>
        private IMaybe<NotificationData> _notificationData = Actually.No<NotificationData>(); 
        private INotificationViewPresenter _presenter;

        private readonly SingleUse<Unenroller> _presenterUnenroller = new SingleUse<Unenroller>();

        protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // A missing intent, missing extras or a missing nested bundle all fall back to an
            // empty bundle, whose lookups then return the empty-string defaults.
            var bundle = Intent?.Extras?.ContainsKey(NotificationViewBundleKeys.NotificationBundleKey) != true
                ? global::Android.OS.Bundle.Empty
                : Intent.Extras.GetBundle(NotificationViewBundleKeys.NotificationBundleKey);

            if (NotificationDataParser.TryParse(
                bundle.GetString(NotificationViewBundleKeys.ExecutionIdKey, string.Empty),
                bundle.GetString(NotificationViewBundleKeys.NotificationTypeKey, string.Empty),
                bundle.GetString(NotificationViewBundleKeys.NotificationHelpRequestIdKey, string.Empty),
                out var notificationData))
            {
                _notificationData = notificationData.ToSome();
            }

            // Runs after parsing so that Inject can hand the parsed data straight to the
            // presenter.
            ElbeRix.Flow.Client.Android.MVP.Shared.ViewInjector.Instance.Inject(this);
        }

        public void Inject(INotificationViewPresenter presenter)
        {
            _presenterUnenroller.Put(presenter.Enrol(this));

            _presenter = presenter;
            // Handling starts only after enrolment, so the presenter can call the transition
            // methods on this view.
            _presenter.OnHandleNotification.Run(_notificationData, new Shared.Dialog.DialogViewer(this));
        }

        public void TransitionToLoggedInView() =>
            StartNewActivity(typeof(ElbeRix.Flow.Client.Android.MVP.Home.HomeNavControllerActivity), global::Android.OS.Bundle.Empty);

        public void TransitionToUnconnectedView() =>
            StartNewActivity(typeof(ElbeRix.Flow.Client.Android.MVP.Unconnected.UnconnectedViewActivity), global::Android.OS.Bundle.Empty);

        public void TransitionToExecutionView(Guid guid)
        {
            var bundleBuilder = new Shared.BundleBuilder()
                .WithGuid(Home.HomeViewBundleKeys.ExecutionIdKey, guid);

            StartNewActivity(typeof(ElbeRix.Flow.Client.Android.MVP.Execution.ExecutionActivity), 
                bundleBuilder.Build());
        }

        public void TransitionToHomeView() =>
            StartNewActivity(typeof(ElbeRix.Flow.Client.Android.MVP.Home.HomeNavControllerActivity), global::Android.OS.Bundle.Empty);

        private void StartNewActivity(Type type, global::Android.OS.Bundle bundle)
        {
            var intent = new global::Android.Content.Intent(this, type);
            // ClearTask together with NewTask removes this activity and everything else from the
            // task, so pressing back on the new screen does not return here.
            intent.SetFlags(global::Android.Content.ActivityFlags.ClearTop | global::Android.Content.ActivityFlags.ClearTask | global::Android.Content.ActivityFlags.NewTask);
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
