/*
 * Current connection data on demand, plus subscription to BluetoothUpdateData changes.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Bluetooth;

namespace ElbeRix.Flow.Client.Presenter.Shared.Bluetooth
{
    public interface IBluetoothConnectionServiceState : ISubscribable<BluetoothUpdateData>
    {
        BluetoothUpdateData CurrentState();
    }
}
