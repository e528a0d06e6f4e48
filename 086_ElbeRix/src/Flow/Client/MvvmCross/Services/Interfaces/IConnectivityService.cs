/*
 * Checks network state: whether a host is reachable (cancellable), whether the device is
 * connected, and whether it is on Wi-Fi.
 */
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.MvvmCross.Services.Interfaces
{
    public interface IConnectivityService
    {
        Task<bool> GetHostReachableAsync(string host, CancellationToken token = default(CancellationToken));
        bool IsConnected();
        bool IsWifi();
    }
}
