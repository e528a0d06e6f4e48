using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared.Network
{
    /// <summary>
    /// The interface for refreshing the OIDC session
    /// </summary>
    public interface IOidcRefreshHandler
    {
        /// <summary>
        /// Gets the existing token or refreshes it.
        /// </summary>
        /// <returns> true if the token renewal is taken place and 
        /// new one is ready to use; false otherwise. </returns>
        Task<bool> GetOrRefreshTokenAsync();
    }
}
