/*
 * Central injection point for the screens, fragments, services and widgets listed here. A view
 * passes itself to the overload that matches its type, sometimes together with an identifier or
 * start data, and the injector supplies what that view needs. The properties tell whether the
 * injector exists yet and expose the application start picker and the container for the top
 * activity.
 */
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
using System;

namespace ElbeRix.Flow.Client.Android.MVP.Shared
{
    public interface IViewInjector
    {
        bool IsInjectorInstantiated { get; }
        IApplicationStartPicker ApplicationStartPicker { get; }
        TopActivityContainer TopActivityContainer { get; }
        void Inject(IHomeViewFragment fragment);
        void Inject(PreferencesFragment fragment);
        /// <summary>
        /// Overloads are chosen at compile time by the static argument types, so this overload and
        /// the errand list one, both starting with a Guid, differ only in the type of the second
        /// parameter.
        /// </summary>
        void Inject(Guid inboxId, InboxViewFragment fragment);
        void Inject(OfflineFragment offlineView);
        void Inject(UnconnectedViewActivity unconnectedView);
        void Inject(LoginViewActivity activity);
        /// <summary>
        /// Credential screens hand over the server address, user id, login type and token together
        /// with the activity, so the injector gets these values at the same time as the view.
        /// </summary>
        void Inject(FlowServerAddress flowServerAddress, string userId, LoginType type, string token, CredentialViewActivity activity);
        void Inject(ThiefDialogActivity activity);
        void Inject(EnvironmentInfoFragment fragment);
        void Inject(HomeNavControllerActivity activity);
        void Inject(SuitcaseDownloadService service);
        void Inject(DeepLinking.DeepLinkReceiverActivity view);
        /// <summary>
        /// Execution and control screens pass the start info or instance id they show, so injection
        /// can target that particular execution, grid, list selection or signature.
        /// </summary>
        void Inject(ExecutionStartInfo executionStartInfo, ExecutionActivity executionActivity);
        void Inject(GridInstanceId gridInstanceId, GridFullscreenViewActivity activity);
        void Inject(ListSelectionInstanceId listInstance, ListSelectionFullscreenActivity activity);
        void Inject(SignatureInstanceId signatureInstance, SignatureFullscreenActivity activity);
        void Inject(GridRowId rowId, GridDetailFragment fragment);
        void Inject(Guid errandListId, SubTaskErrandListActivity activity);
        void Inject(NotificationViewActivity activity);
        void Inject(IPushNotificationService service);
        void Inject(BleDevicePickerFragment pickerView);
        void Inject(BasicAuthenticationDialogFragment basicAuthenticationDialog);
        void Inject(SignaturePad signaturePad);
        void Inject(BrowserAuthenticationActivity browserAuthenticationActivity);
        void Inject(WebViewAuthenticationActivity browserAuthenticationActivity);
        void Inject(LoggedInActivity loggedInActivity);
        /// <summary>
        /// Takes the same errand list id as the errand list Inject overload and removes the errand
        /// presenter kept for that id.
        /// </summary>
        void RemoveErrandPresenter(Guid errandListId);
    }
}
