/*
 * Stands in as the injector whenever no real one has been assigned. Every injection entry point,
 * the RemoveErrandPresenter call and both configuration properties throw NotImplementedException,
 * while IsInjectorInstantiated reports false. ViewInjector.Instance hands out a shared instance of
 * this class until its setter receives another injector. Screens, services and dialogs that call
 * Inject before the real injector is configured therefore fail at once with a descriptive message,
 * rather than running without their presenters. IsInjectorInstantiated is the only member that
 * returns normally, so callers can test it to avoid the exception.
 */
using System;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using ElbeRix.Flow.Client.Android.NG.Execution;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Camera;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid.Detail;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid.Fullscreen;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListSelection.Fullscreen;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Signature;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Signature.Fullscreen;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Signature.Fullscreen.Pad;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls.SubTask.ErrandList;
using ElbeRix.Flow.Client.Android.NG.Home;
using ElbeRix.Flow.Client.Android.NG.Home.Inboxes;
using ElbeRix.Flow.Client.Android.NG.Home.Offline;
using ElbeRix.Flow.Client.Android.NG.Login;
using ElbeRix.Flow.Client.Android.NG.Login.Credential;
using ElbeRix.Flow.Client.Android.NG.Notifications;
using ElbeRix.Flow.Client.Android.NG.Preferences;
using ElbeRix.Flow.Client.Android.NG.Shared.DeepLinking;
using ElbeRix.Flow.Client.Android.NG.Shared.Network;
using ElbeRix.Flow.Client.Android.NG.Shared.Thief;
using ElbeRix.Flow.Client.Android.NG.Unconnected;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.DeepLink;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature;
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    /// <summary>
    /// Implements every IViewInjector member and keeps no state, so one shared instance can serve
    /// all callers.
    /// </summary>
    public class UnassignedViewInjector : IViewInjector
    {
        /// <summary>
        /// Throws on read instead of returning null, so code asking for the start picker learns at
        /// the access itself that nothing has been configured.
        /// </summary>
        public IApplicationStartPicker ApplicationStartPicker =>
            throw new NotImplementedException("No application start picker has been configured in the ViewInjector class.");

        /// <summary>
        /// Behaves like ApplicationStartPicker: reading the property throws, with its own message
        /// naming the missing container.
        /// </summary>
        public TopActivityContainer TopActivityContainer =>
            throw new NotImplementedException("No top activity container has been configured in the ViewInjector class.");

        /// <summary>
        /// Constant false; lets callers detect this placeholder without catching the exceptions
        /// thrown by the other members.
        /// </summary>
        public bool IsInjectorInstantiated => false;

        /// <summary>
        /// Shared thrower for all Inject overloads and RemoveErrandPresenter, so each of them
        /// produces the same message.
        /// </summary>
        private static void Throw() =>
            throw new NotImplementedException("No View Injector has been configured in the ViewInjector class. " +
                                              "If you see this error in test application, please report how you got here.");

        public void Inject(IHomeViewFragment fragment) =>
            Throw();

        public void Inject(PreferencesFragment fragment) =>
            Throw();

        public void Inject(Guid inboxId, InboxViewFragment fragment) =>
            Throw();

        public void Inject(OfflineFragment fragment) =>
            Throw();

        public void Inject(UnconnectedViewActivity unconnectedView) =>
            Throw();

        public void Inject(LoginViewActivity activity) =>
            Throw();

        /// <summary>
        /// The server address, user, login type and token are ignored; the call throws before any
        /// of them is used.
        /// </summary>
        public void Inject(FlowServerAddress serverAddress, string userId, LoginType type, string token, CredentialViewActivity activity) =>
            Throw();

        public void Inject(ThiefDialogActivity activity) =>
            Throw();

        public void Inject(EnvironmentInfo.EnvironmentInfoFragment activity) =>
            Throw();

        public void Inject(HomeNavControllerActivity activity) =>
            Throw();

        public void Inject(SuitcaseDownloadService service) =>
            Throw();

        public void Inject(DeepLinkReceiverActivity view) =>
            Throw();

        /// <summary>
        /// Arguments that identify a specific instance, such as the execution start info or a grid,
        /// list or signature id, are discarded just like the view itself.
        /// </summary>
        public void Inject(ExecutionStartInfo executionStartInfo, ExecutionActivity executionActivity) =>
            Throw();

        public void Inject(GridInstanceId gridInstanceId, GridFullscreenViewActivity activity) =>
            Throw();

        public void Inject(ListSelectionInstanceId listInstance, ListSelectionFullscreenActivity activity) =>
            Throw();

        public void Inject(SignatureInstanceId signatureInstance, SignatureFullscreenActivity activity) =>
            Throw();

        public void Inject(GridRowId rowId, GridDetailFragment fragment) =>
            Throw();

        public void Inject(Guid errandListId, SubTaskErrandListActivity activity) =>
            Throw();

        public void Inject(NotificationViewActivity activity) =>
            Throw();

        public void Inject(IPushNotificationService service) =>
            Throw();

        public void Inject(BleDevicePickerFragment pickerView) =>
            Throw();

        public void Inject(ZebraScannerFragment fragment) =>
            Throw();

        public void Inject(BasicAuthenticationDialogFragment basicAuthenticationDialog) =>
            Throw();

        public void Inject(SignaturePad signaturePad) =>
            Throw();

        public void Inject(BrowserAuthenticationActivity browserAuthenticationActivity) =>
            Throw();

        public void Inject(WebViewAuthenticationActivity browserAuthenticationActivity) =>
            Throw();

        public void Inject(LoggedInActivity loggedInActivity) =>
            Throw();

        /// <summary>
        /// Not an injection but still throws, so removing an errand presenter also needs a
        /// configured injector.
        /// </summary>
        public void RemoveErrandPresenter(Guid errandListId) =>
            Throw();

        /// <summary>
        /// Two overloads share AnnotationActivity and differ only in the id type, CameraInstanceId
        /// versus a plain Guid; both throw.
        /// </summary>
        public void Inject(CameraInstanceId cameraInstanceId, AnnotationActivity annotationActivity) =>
            Throw();

        public void Inject(Guid galleryInstanceId, AnnotationActivity annotationActivity) =>
            Throw();
    }
}
