/*
 * Implements the credential viewer by broadcasting a request instead of showing a form, so a
 * registered receiver decides what to display.
 */
using Android.Content;
using ElbeRix.Flow.Client.Android.MVP.Shared.Dialog;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Network
{
    public class CredentialRequestBroadcastSender : IRequestCredentialViewer
    {
        private readonly Context _context;

        public CredentialRequestBroadcastSender(Context context)
        {
            _context = context;
        }

        public void ShowBasicForm()
        {
            var message = new BroadcastMessageDto(CredentialRequestActionConst.ShowBasicForm, string.Empty);
            // The message travels as its ToString text and the receiver parses it with FromString,
            // so both sides must keep that format matching.
            var intent = new Intent(CredentialRequestActionConst.CredentialRequestAction).Do(i => i.PutExtra(CredentialRequestActionConst.CredentialRequestMessageKey, message.ToString()));
            _context.SendOrderedBroadcast(intent, null);
        }
    }
}
