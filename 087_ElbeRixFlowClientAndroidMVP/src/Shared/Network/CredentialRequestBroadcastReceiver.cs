/*
 * Receives a credential request broadcast, reads the message from its extra and shows the basic
 * form when the message asks for it.
 */
using Android.Content;
using ElbeRix.Flow.Client.Android.MVP.Shared.Dialog;
using ElbeRix.Flow.Client.Presenter.Shared.Network;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Network
{
    public class CredentialRequestBroadcastReceiver : BroadcastReceiver
    {
        private readonly IRequestCredentialViewer _requestCredentialViewer;

        public CredentialRequestBroadcastReceiver(IRequestCredentialViewer requestCredentialViewer)
        {
            _requestCredentialViewer = requestCredentialViewer;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            BroadcastMessageDto message = BroadcastMessageDto.FromString(intent.GetStringExtra(CredentialRequestActionConst.CredentialRequestMessageKey), string.Empty);
            // Any other message shows nothing, but the broadcast is still aborted below.
            if (message.Message == CredentialRequestActionConst.ShowBasicForm)
                _requestCredentialViewer.ShowBasicForm();
            // Aborting keeps lower-priority receivers from handling the same request.
            InvokeAbortBroadcast();
        }
    }
}
