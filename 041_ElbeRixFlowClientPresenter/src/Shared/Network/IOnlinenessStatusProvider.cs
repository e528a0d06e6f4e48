/*
 * Reports whether the device is online and offers an awaitable, token-cancellable wait for a
 * connection.
 */
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared.Network
{
    public interface IOnlinenessStatusProvider
    {
        bool IsOnline();
        ValueTask WaitConnection(CancellationToken token);
    }
}
