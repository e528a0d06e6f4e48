using System;
using System.Threading.Tasks;

namespace Elberix.Flow.Studio.Common.TokenAcquirers
{
    /// <summary>
    /// Gets an access token for the signed-in user: Item1 tells whether one was obtained, Item2 is
    /// the token.
    /// </summary>
    public interface ITokenAcquirer
    {
        Task<Tuple<bool, string>> GetAccessToken();
    }
}
