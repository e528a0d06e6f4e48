using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.Network
{
    /// <summary>
    /// Handles of receiving user credential after requesting credential.
    /// </summary>
    public interface IRequestCredentialReceiver
    {
        /// <summary>
        /// Receives user credential.
        /// </summary>
        void ReceiveCredential(Either<BearerToken, BasicAuthenticationCredentials> credential);
    }
}
