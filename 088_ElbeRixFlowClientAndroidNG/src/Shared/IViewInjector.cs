/*
 * Declares one Inject overload per screen, fragment, dialog or service type, and several overloads
 * take an identifier or start data alongside the view. The compiler picks the overload from the
 * argument types, so a view of a new type has no matching overload until one is added here. The
 * interface also reports whether the injector is instantiated, and exposes the application start
 * picker and the top activity container. It also lets an errand presenter be removed by the Guid
 * of its errand list.
 */
using System;
using ElbeRix.Flow.Client.Android.NG.EnvironmentInfo;
using ElbeRix.Flow.Client.Android.NG.Execution;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid.Detail;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid.Fullscreen;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListSelection.Fullscreen;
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
using ElbeRix.Flow.Client.Android.NG.Shared.Gps;
using ElbeRix.Flow.Client.Android.NG.Shared.Graphics;
using ElbeRix.Flow.Client.Android.NG.Shared.Network;
using ElbeRix.Flow.Client.Android.NG.Shared.Thief;
using ElbeRix.Flow.Client.Android.NG.Unconnected;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Presenter.Notification;
using ElbeRix.Flow.Client.Presenter.Shared.Gps;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Flow.Client.Presenter.Values;

#nullable enable

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    public interface IViewInjector
    {
        /// <summary>
        /// Reports whether the injector is instantiated; the interface itself does not make callers
        /// check this before using the other members.
        /// </summary>
        bool IsInjectorInstantiated { get; }

        IApplicationStartPicker ApplicationStartPicker { get; }

        TopActivityContainer TopActivityContainer { get; }

        void Inject(IHomeViewFragment fragment);

        void Inject(PreferencesFragment fragment);

        /// <summary>
        /// The inbox Guid is passed together with the fragment, so the same fragment type can be
        /// injected for different inboxes.
        /// </summary>
        void Inject(Guid inboxId, InboxViewFragment fragment);

        void Inject(OfflineFragment offlineView);

        void Inject(UnconnectedViewActivity unconnectedView);

        void Inject(LoginViewActivity activity);

        /// <summary>
        /// Credential screens receive the server address, user id, login type and token together
        /// with the activity.
        /// </summary>
        void Inject(FlowServerAddress flowServerAddress, string userId, LoginType type, string token, CredentialViewActivity activity);

        void Inject(ThiefDialogActivity activity);

        void Inject(EnvironmentInfoFragment fragment);

        void Inject(HomeNavControllerActivity activity);

        void Inject(SuitcaseDownloadService service);

        void Inject(DeepLinkReceiverActivity view);

        /// <summary>
        /// The ExecutionStartInfo is passed alongside the execution activity rather than being
        /// obtained separately.
        /// </summary>
        void Inject(ExecutionStartInfo executionStartInfo, ExecutionActivity executionActivity);

        /// <summary>
        /// The grid, list selection and signature fullscreen overloads each pair a typed instance
        /// id with their activity.
        /// </summary>
        void Inject(GridInstanceId gridInstanceId, GridFullscreenViewActivity activity);

        void Inject(ListSelectionInstanceId listInstance, ListSelectionFullscreenActivity activity);

        void Inject(SignatureInstanceId signatureInstance, SignatureFullscreenActivity activity);

        void Inject(GridRowId rowId, GridDetailFragment fragment);

        /// <summary>
        /// The errand list Guid passed here is the same kind of key that RemoveErrandPresenter
        /// takes.
        /// </summary>
        void Inject(Guid errandListId, SubTaskErrandListActivity activity);

        void Inject(NotificationViewActivity activity);

        void Inject(IPushNotificationService service);

        void Inject(BleDevicePickerFragment pickerView);

        void Inject(ZebraScannerFragment fragment);

        void Inject(BasicAuthenticationDialogFragment basicAuthenticationDialog);

        void Inject(SignaturePad signaturePad);

        /// <summary>
        /// The two authentication overloads share a parameter name and are told apart only by their
        /// activity types.
        /// </summary>
        void Inject(BrowserAuthenticationActivity browserAuthenticationActivity);

        void Inject(WebViewAuthenticationActivity browserAuthenticationActivity);

        void Inject(LoggedInActivity loggedInActivity);

        /// <summary>
        /// Takes the same errand list Guid as the SubTaskErrandListActivity overload.
        /// </summary>
        void RemoveErrandPresenter(Guid errandListId);

        /// <summary>
        /// AnnotationActivity has two overloads: this one is chosen for a CameraInstanceId, the
        /// next for a plain gallery Guid.
        /// </summary>
        void Inject(CameraInstanceId cameraInstanceId, AnnotationActivity annotationActivity);

        void Inject(Guid galleryInstanceId, AnnotationActivity annotationActivity);
    }
}
