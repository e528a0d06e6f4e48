/*
 * Implements IRequestCredentialViewer by broadcasting instead of showing anything itself.
 * ShowBasicForm packs the message into an extra and sends an ordered broadcast limited to this
 * app's package, where a receiver such as CredentialRequestBroadcastReceiver can read and abort
 * it.
 */
using Android.Content;
using ElbeRix.Flow.Client.Android.NG.Shared.Dialog;
using ElbeRix.Flow.Client.Presenter.Shared.Network;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Network
{
	public class CredentialRequestBroadcastSender : IRequestCredentialViewer
	{
		private readonly Context _context;

		public CredentialRequestBroadcastSender(
			Context context
		)
		{
			_context = context;
		}

		public void ShowBasicForm()
		{
			var message = new BroadcastMessageDto(CredentialRequestActionConst.ShowBasicForm, string.Empty);
			var intent = new Intent(CredentialRequestActionConst.CredentialRequestAction);
			intent.PutExtra(CredentialRequestActionConst.CredentialRequestMessageKey, message.ToString());
			intent.SetPackage(_context.PackageName);
			_context.SendOrderedBroadcast(intent, null);
		}
	}
}
