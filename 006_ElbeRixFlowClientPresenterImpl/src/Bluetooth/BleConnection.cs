/*
 * Pairs a BLE device with one of its characteristics so both can be passed around as a single
 * read-only value.
 */
using Plugin.BLE.Abstractions.Contracts;

namespace ElbeRix.Flow.Client.Presenter.Impl.Bluetooth
{
    public class BleConnection
    {
        public IDevice Device { get; }
        public ICharacteristic Characteristic { get; }

        public BleConnection(IDevice device, ICharacteristic characteristic)
        {
            Device = device;
            Characteristic = characteristic;
        }
    }
}
