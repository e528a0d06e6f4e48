/*
 * Fallback IViewInjector used while none has been assigned. Every Inject overload,
 * RemoveErrandPresenter and both property getters throw NotImplementedException.
 * IsInjectorInstantiated returns false, so callers can detect the fallback without catching. Any
 * screen that calls ViewInjector.Instance.Inject before the application assigns a real injector
 * fails at that call, with a message that points to the ViewInjector class.
 */
using System;
using ElbeRix.Flow.Client.Android.MVP.EnvironmentInfo;
using ElbeRix.Flow.Client.Android.MVP.Execution;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.Grid.Detail;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.Grid.Fullscreen;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.ListSelection.Fullscreen;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.Signature.Fullscreen;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.Signature.Fullscreen.Pad;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.SubTask.ErrandList;
using ElbeRix.Flow.Client.Android.MVP.Home;
using ElbeRix.Flow.Client.Android.MVP.Home.Inboxes;
using ElbeRix.Flow.Client.Android.MVP.Home.Offline;
using ElbeRix.Flow.Client.Android.MVP.Login;
using ElbeRix.Flow.Client.Android.MVP.Login.Credential;
using ElbeRix.Flow.Client.Android.MVP.Notification;
using ElbeRix.Flow.Client.Android.MVP.Preferences;
using ElbeRix.Flow.Client.Android.MVP.Shared.DeepLinking;
using ElbeRix.Flow.Client.Android.MVP.Shared.Network;
using ElbeRix.Flow.Client.Android.MVP.Shared.Thief;
using ElbeRix.Flow.Client.Android.MVP.Unconnected;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature;
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Android.MVP.Shared {
    public class UnassignedViewInjector : IViewInjector {
        /// <summary>
        /// The exception is thrown on each read of the property, not when the injector is
        /// constructed.
        /// </summary>
        public IApplicationStartPicker ApplicationStartPicker => 
            throw new NotImplementedException("No application start picker has been configured in the ViewInjector class.");
        public TopActivityContainer TopActivityContainer =>
            throw new NotImplementedException("No top activity container has been configured in the ViewInjector class.");
        /// <summary>
        /// This is the only member that does not throw, which makes it the safe way to ask whether
        /// a real injector is set.
        /// </summary>
        public bool IsInjectorInstantiated => false;
        /// <summary>
        /// Shared thrower for all Inject overloads, so they all fail with the same message.
        /// </summary>
        private static void Throw() => throw new NotImplementedException("No View Injector has been configured in the ViewInjector class. If you see this error in test application, please report how you got here.");

        public void Inject(IHomeViewFragment fragment) => Throw();

        public void Inject(PreferencesFragment fragment) => Throw();

        /// <summary>
        /// The inbox id is never looked at; this overload fails like the rest.
        /// </summary>
        public void Inject(Guid inboxId, InboxViewFragment fragment) => Throw();

        public void Inject(OfflineFragment fragment) => Throw();

        public void Inject(UnconnectedViewActivity unconnectedView) => Throw();

        public void Inject(LoginViewActivity activity) => Throw();

        /// <summary>
        /// None of the login arguments are examined before the throw.
        /// </summary>
        public void Inject(FlowServerAddress serverAddress, string userId, LoginType type, string token, CredentialViewActivity activity) => Throw();

        public void Inject(ThiefDialogActivity activity) => Throw();

        public void Inject(EnvironmentInfoFragment activity) => Throw();

        public void Inject(HomeNavControllerActivity activity) => Throw();

        public void Inject(SuitcaseDownloadService service) => Throw();

        public void Inject(DeepLinkReceiverActivity view) => Throw();

        /// <summary>
        /// Starting an execution screen without a configured injector therefore fails here.
        /// </summary>
        public void Inject(ExecutionStartInfo executionStartInfo, ExecutionActivity executionActivity) => Throw();

        public void Inject(GridInstanceId gridInstanceId, GridFullscreenViewActivity activity) => Throw();

        public void Inject(ListSelectionInstanceId listInstance, ListSelectionFullscreenActivity activity) => Throw();

        public void Inject(SignatureInstanceId signatureInstance, SignatureFullscreenActivity activity) => Throw();

        public void Inject(GridRowId rowId, GridDetailFragment fragment) => Throw();

        public void Inject(Guid errandListId, SubTaskErrandListActivity activity) => Throw();

        public void Inject(NotificationViewActivity activity) => Throw();

        /// <summary>
        /// Services as well as views go through the injector, so a push notification service also
        /// fails without one.
        /// </summary>
        public void Inject(IPushNotificationService service) => Throw();

        public void Inject(BleDevicePickerFragment pickerView) => Throw();

        public void Inject(BasicAuthenticationDialogFragment basicAuthenticationDialog) => Throw();

        public void Inject(SignaturePad signaturePad) => Throw();

        public void Inject(BrowserAuthenticationActivity browserAuthenticationActivity) => Throw();

        public void Inject(WebViewAuthenticationActivity browserAuthenticationActivity) => Throw();

        /// <summary>
        /// LoggedInActivity.OnCreate reaches this overload, so no logged-in screen can finish
        /// creation until a real injector is assigned.
        /// </summary>
        public void Inject(LoggedInActivity loggedInActivity) => Throw();

        /// <summary>
        /// Even cleanup throws, so code that removes an errand presenter also needs a real
        /// injector.
        /// </summary>
        public void RemoveErrandPresenter(Guid errandListId) => Throw();
    }
}
