/*
 * Asks to enable Bluetooth and reports the outcome as a ValueTask<bool>.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared.Bluetooth
{
    public interface IBluetoothEnablednessService
    {
        ValueTask<bool> Enable();
    }
}
