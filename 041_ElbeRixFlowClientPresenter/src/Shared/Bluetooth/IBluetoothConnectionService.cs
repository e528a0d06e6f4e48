/*
 * Connects to a named device's characteristic, passing received bytes to onValue and failure texts
 * to onFailed, and publishes BluetoothUpdateData to subscribers.
 */
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared.Bluetooth
{
    public interface IBluetoothConnectionService : IBluetoothConnectionServiceState, ISubscribable<BluetoothUpdateData>
    {
        Task Start(string name, DeviceId deviceId, ServiceId serviceId, CharacteristicId characteristic, Action<byte[]> onValue, Action<string> onFailed);
        Task Stop();
    }
}
