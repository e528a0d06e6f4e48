/*
 * Turns a credential-request broadcast back into a call on an IRequestCredentialViewer. The
 * message extra is parsed, and only the ShowBasicForm message opens the basic form.
 */
using Android.Content;
using ElbeRix.Flow.Client.Android.NG.Shared.Dialog;
using ElbeRix.Flow.Client.Presenter.Shared.Network;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Network
{
	public class CredentialRequestBroadcastReceiver : BroadcastReceiver
	{
		private readonly IRequestCredentialViewer _requestCredentialViewer;

		public CredentialRequestBroadcastReceiver(
			IRequestCredentialViewer requestCredentialViewer
		)
		{
			_requestCredentialViewer = requestCredentialViewer;
		}

		public override void OnReceive(Context context, Intent intent)
		{
			// A missing intent or extra becomes an empty string, so FromString still receives
			// input.
			var messageString = intent?.GetStringExtra(CredentialRequestActionConst.CredentialRequestMessageKey) ??
			                  string.Empty;
			var message = BroadcastMessageDto.FromString(messageString, string.Empty);
			
			if (message.Message == CredentialRequestActionConst.ShowBasicForm)
			{
				_requestCredentialViewer.ShowBasicForm();
			}

			// This runs whether or not the message matched, so no later receiver of the ordered
			// broadcast sees it.
			InvokeAbortBroadcast();
		}
	}
}
