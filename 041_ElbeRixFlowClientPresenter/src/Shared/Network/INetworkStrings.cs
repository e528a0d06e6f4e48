using System.Net;

namespace ElbeRix.Flow.Client.Presenter.Shared.Network
{
    /// <summary>
    /// Localized strings for networking errors.
    /// </summary>
    public interface INetworkStrings
    {
        /// <summary>
        /// String representation of <see cref="HttpStatusCode.Unauthorized"/> response.
        /// </summary>
        string AuthChallengeError { get; }
    }
}
