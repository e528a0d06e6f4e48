/*
 * Stores a callback that accepts either a bearer token or basic-authentication credentials, given
 * by the creator. ShowBasicForm returns without doing anything.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Misc
{
    public class RequestCredentialViewer : IRequestCredentialViewer
    {
        private readonly Action<Either<BearerToken, BasicAuthenticationCredentials>> _receiveCredentials;        

        public RequestCredentialViewer(Action<Either<BearerToken, BasicAuthenticationCredentials>> receiveCredentials)
        {
            _receiveCredentials = receiveCredentials;            
        }

        public void ShowBasicForm()
        {
        }
    }
}
