/*
 * Async checks for seed, runtime and offline-download authentication, each returning true or
 * false; the offline check reports exceptions through a callback.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;

namespace ElbeRix.Flow.Client.Runtime
{
    public interface IAuthenticationResolver
    {
        Task<bool> ResolveSeedAuthentication(SharedWorkflowHeader header);
        Task<bool> ResolveRunTimeAuthentication(SharedWorkflowHeader header);
        Task<bool> ResolveOfflineDownloadAuthentication(SharedSuitcase suitcase, Action<Exception> onError);
    }
}
