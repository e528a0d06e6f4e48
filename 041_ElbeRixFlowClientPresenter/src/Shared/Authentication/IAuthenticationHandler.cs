/*
 * Authenticates a set of definitions through a callback listener and refreshes earlier results,
 * each step returning a sequence of T.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared.Network;

namespace ElbeRix.Flow.Client.Presenter.Shared.Authentication
{
    public interface IAuthenticationHandler<T>
    {
        Task<IEnumerable<T>> Authenticate(
            IAuthenticationCallbackListener callbackListener, 
            IEnumerable<ClientAuthenticationDefinition> needsAuthentication);
		/// <summary>
		/// T goes in through RefreshAuthentication&lt;T&gt; and comes back out, matching its
		/// invariant declaration.
		/// </summary>
		Task<IEnumerable<T>> Refresh(IEnumerable<RefreshAuthentication<T>> needsRefresh);
    }
}
