/*
 * Holds the intent action, the extra key and the message value that
 * CredentialRequestBroadcastSender writes and CredentialRequestBroadcastReceiver matches.
 */
namespace ElbeRix.Flow.Client.Android.NG.Shared.Network
{
    public static class CredentialRequestActionConst
    {
        public static string CredentialRequestAction => "se.elberix.flow.ng.credential_request_action";
        public static string CredentialRequestMessageKey => "se.elberix.flow.ng.credential_request_message";
        public static string ShowBasicForm => "se.elberix.flow.ng.show_basic_auth_form";
    }
}
