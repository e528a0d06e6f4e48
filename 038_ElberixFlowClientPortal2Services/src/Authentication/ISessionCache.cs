/*
 * Declares a session cache: a session is read through a session context, either synchronously or
 * asynchronously, and removed by sitting key.
 */
using System.Threading.Tasks;
using Elberix.Flow.Client.Portal2.Misc;

namespace Elberix.Flow.Client.Portal2.Services.Authentication
{
    public interface ISessionCache
    {
        void Remove(System.Guid sittingKey);
        BaseSession Get(ISessionContext sessionContext);
        Task<BaseSession> GetAsync(ISessionContext sessionContext);
    }
}
