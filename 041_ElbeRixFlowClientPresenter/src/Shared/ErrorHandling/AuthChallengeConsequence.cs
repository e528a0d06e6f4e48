/*
 * Carries the authentication type that a Failure's auth challenge asks for.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Network;

namespace ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling
{
    /// <summary>
    /// Built through Failure.WithAuthChallenge.
    /// </summary>
    public class AuthChallengeConsequence
    {
        public AuthChallengeConsequence(HttpAuthenticationType authenticationType)
        {
            AuthenticationType = authenticationType;
        }

        public HttpAuthenticationType AuthenticationType { get; }
    }
}
