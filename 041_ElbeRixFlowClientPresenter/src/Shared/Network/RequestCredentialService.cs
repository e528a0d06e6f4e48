/*
 * Handles a credential request. It saves a continuation, shows a form or message, and waits for a
 * credential to arrive.
 */
using ElbeRix.Framework.Util;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared.Network
{
    /// <summary>
    /// The continuation is the only state shared between the two calls. RequestCredentials must run
    /// before ReceiveCredential; otherwise the credential is dropped.
    /// </summary>
    public class RequestCredentialService<T> : IRequestCredentialService, IRequestCredentialReceiver
    {

        private readonly IAuthenticationContainer<T> _authenticationContainer;
        private readonly IRequestCredentialViewer _requestCredentialViewer;
        private readonly IDialogViewer _dialogViewer;

        /// <summary>
        /// Holds the pending continuation. It is None when no request is waiting. It is set by
        /// RequestCredentials and cleared after one credential is received.
        /// </summary>
        private IMaybe<Func<HttpAuthenticationType, IMaybe<string>, Task>> _continuation;

        public RequestCredentialService(IAuthenticationContainer<T> authenticationContainer, IRequestCredentialViewer requestCredentialViewer, IDialogViewer dialogViewer)
        {
            _authenticationContainer = authenticationContainer;
            _requestCredentialViewer = requestCredentialViewer;
            _dialogViewer = dialogViewer;
            _continuation = Actually.No<Func<HttpAuthenticationType, IMaybe<string>, Task>>();
        }

        /// <summary>
        /// Does nothing when no request is pending. Otherwise it stores the credential in the
        /// container first, then calls the continuation, then clears it. A bearer token is passed
        /// as OpenIdConnect with no username; basic credentials are passed as Basic along with
        /// their user.
        /// </summary>
        public void ReceiveCredential(Either<BearerToken, BasicAuthenticationCredentials> credential)
        {
            _continuation.IfSome(task =>
            {
                var username = Actually.No<string>();

                credential.Switch(
                    bearer => _authenticationContainer.Put(bearer),
                    basic =>
                    {
                        _authenticationContainer.Put(basic);
                        username = basic.User.ToSome();
                    });

                // The Task that the continuation returns is not awaited here.
                task(credential.Match(_ => HttpAuthenticationType.OpenIdConnect, _ => HttpAuthenticationType.Basic), username);
                _continuation = Actually.No<Func<HttpAuthenticationType, IMaybe<string>, Task>>();
            });
        }

        public void RequestCredentials(HttpAuthenticationType authenticationType, Func<HttpAuthenticationType, IMaybe<string>, Task> continuation)
        {
            // Replaces any continuation already waiting, so only the latest request gets the
            // credential.
            _continuation = continuation.ToSome();

            // Only Basic shows a form. Any other type shows a message instead, but its
            // continuation stays stored.
            if (authenticationType == HttpAuthenticationType.Basic)
            {
                _requestCredentialViewer.ShowBasicForm();
            }
            else
            {
                _dialogViewer.ShowMessageDialog("Unable to authenticate against gateway.", Actually.No<string>());
            }


        }
    
    }
}
