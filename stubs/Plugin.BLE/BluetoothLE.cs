// Stand-in for the Plugin.BLE package (not served here): a Bluetooth LE radio with the members the
// client presenters (006) call. It is on, and a scan finds only the devices a caller added with
// Adapter.AddDevice; nothing here touches real hardware.
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions.Exceptions;

namespace Plugin.BLE
{
    public static class CrossBluetoothLE
    {
        public static IBluetoothLE Current { get; } = new BluetoothLE();
    }

    internal class BluetoothLE : IBluetoothLE
    {
        /// <summary>
        /// Always On, and StateChanged never fires here; Plugin.BLE reports the radio's real state
        /// and raises StateChanged when it changes.
        /// </summary>
        public BluetoothState State => BluetoothState.On;
        public event EventHandler<BluetoothStateChangedArgs> StateChanged { add { } remove { } }
        public IAdapter Adapter { get; } = new Adapter();
    }

    public class Adapter : IAdapter
    {
        private readonly List<IDevice> _devices = new();

        public event EventHandler<DeviceEventArgs> DeviceAdvertised;
        public event EventHandler<DeviceEventArgs> DeviceConnectionLost;
        public event EventHandler<DeviceEventArgs> DeviceDisconnected;
        public event EventHandler ScanTimeoutElapsed;

        public bool IsScanning { get; private set; }

        public void AddDevice(IDevice device) => _devices.Add(device);

        /// <summary>
        /// Advertises every added device that offers one of the services (all of them when no
        /// service is named), then reports the scan's end.
        /// </summary>
        public async Task StartScanningForDevicesAsync(Guid[] serviceUuids)
        {
            IsScanning = true;
            foreach (var device in _devices.ToList())
            {
                if (serviceUuids.Length == 0 || (await Task.WhenAll(serviceUuids.Select(device.GetServiceAsync))).Any(s => s != null))
                    DeviceAdvertised?.Invoke(this, new DeviceEventArgs(device));
            }

            IsScanning = false;
            // Raised at the end of every scan, which finishes at once here; Plugin.BLE raises it
            // only when the scan period runs out.
            ScanTimeoutElapsed?.Invoke(this, System.EventArgs.Empty);
        }

        public Task StopScanningForDevicesAsync()
        {
            IsScanning = false;
            return Task.CompletedTask;
        }

        public Task<IDevice> ConnectToKnownDeviceAsync(Guid deviceGuid, ConnectParameters connectParameters = default,
            CancellationToken cancellationToken = default) =>
            Task.FromResult(_devices.FirstOrDefault(d => d.Id == deviceGuid)
                            ?? throw new DeviceConnectionException(deviceGuid, null, "Device not found"));

        public Task DisconnectDeviceAsync(IDevice device)
        {
            DeviceDisconnected?.Invoke(this, new DeviceEventArgs(device));
            return Task.CompletedTask;
        }

        public void LoseConnection(IDevice device) => DeviceConnectionLost?.Invoke(this, new DeviceEventArgs(device));
    }

    public struct ConnectParameters
    {
    }
}

namespace Plugin.BLE.Abstractions.Contracts
{
    public enum BluetoothState
    {
        Unknown,
        Unavailable,
        Unauthorized,
        TurningOn,
        On,
        TurningOff,
        Off
    }

    public interface IBluetoothLE
    {
        BluetoothState State { get; }
        event EventHandler<BluetoothStateChangedArgs> StateChanged;
        IAdapter Adapter { get; }
    }

    public interface IAdapter
    {
        event EventHandler<DeviceEventArgs> DeviceAdvertised;
        event EventHandler<DeviceEventArgs> DeviceConnectionLost;
        event EventHandler<DeviceEventArgs> DeviceDisconnected;
        event EventHandler ScanTimeoutElapsed;
        bool IsScanning { get; }
        Task StartScanningForDevicesAsync(Guid[] serviceUuids);
        Task StopScanningForDevicesAsync();
        Task<IDevice> ConnectToKnownDeviceAsync(Guid deviceGuid, ConnectParameters connectParameters = default,
            CancellationToken cancellationToken = default);
        Task DisconnectDeviceAsync(IDevice device);
    }

    public interface IDevice
    {
        Guid Id { get; }
        string Name { get; }
        int Rssi { get; }
        Task<IService> GetServiceAsync(Guid id);
    }

    public interface IService
    {
        Task<ICharacteristic> GetCharacteristicAsync(Guid id);
    }

    public interface ICharacteristic
    {
        byte[] Value { get; }
        event EventHandler<CharacteristicUpdatedEventArgs> ValueUpdated;
        Task StartUpdatesAsync();
        Task StopUpdatesAsync();
    }

    /// <summary>
    /// A device a caller adds to the stand-in adapter: its services each hold characteristics
    /// that send their value to listeners when Notify is called.
    /// </summary>
    public class Device : IDevice
    {
        public Device(Guid id, string name, IReadOnlyDictionary<Guid, IReadOnlyList<Guid>> services)
        {
            Id = id;
            Name = name;
            Services = services.ToDictionary(s => s.Key,
                s => new Service(s.Value.ToDictionary(c => c, _ => new Characteristic())));
        }

        public Guid Id { get; }
        public string Name { get; }
        /// <summary>
        /// A fixed signal strength; a real device reports the one it measures.
        /// </summary>
        public int Rssi => -50;
        public IReadOnlyDictionary<Guid, Service> Services { get; }

        public Task<IService> GetServiceAsync(Guid id) => Task.FromResult<IService>(Services.GetValueOrDefault(id));
    }

    public class Service : IService
    {
        public Service(IReadOnlyDictionary<Guid, Characteristic> characteristics) => Characteristics = characteristics;

        public IReadOnlyDictionary<Guid, Characteristic> Characteristics { get; }

        public Task<ICharacteristic> GetCharacteristicAsync(Guid id) =>
            Task.FromResult<ICharacteristic>(Characteristics.GetValueOrDefault(id));
    }

    public class Characteristic : ICharacteristic
    {
        private bool _updating;

        public byte[] Value { get; private set; } = Array.Empty<byte>();
        public event EventHandler<CharacteristicUpdatedEventArgs> ValueUpdated;

        public Task StartUpdatesAsync()
        {
            _updating = true;
            return Task.CompletedTask;
        }

        public Task StopUpdatesAsync()
        {
            _updating = false;
            return Task.CompletedTask;
        }

        public void Notify(byte[] value)
        {
            Value = value;
            if (_updating) ValueUpdated?.Invoke(this, new CharacteristicUpdatedEventArgs(this));
        }
    }
}

namespace Plugin.BLE.Abstractions.EventArgs
{
    public class DeviceEventArgs : System.EventArgs
    {
        public DeviceEventArgs(IDevice device) => Device = device;
        public IDevice Device { get; }
    }

    public class BluetoothStateChangedArgs : System.EventArgs
    {
        public BluetoothStateChangedArgs(BluetoothState oldState, BluetoothState newState)
        {
            OldState = oldState;
            NewState = newState;
        }

        public BluetoothState OldState { get; }
        public BluetoothState NewState { get; }
    }

    public class CharacteristicUpdatedEventArgs : System.EventArgs
    {
        public CharacteristicUpdatedEventArgs(ICharacteristic characteristic) => Characteristic = characteristic;
        public ICharacteristic Characteristic { get; }
    }
}

namespace Plugin.BLE.Abstractions.Exceptions
{
    public class DeviceConnectionException : Exception
    {
        public DeviceConnectionException(Guid deviceId, string deviceName, string message) : base(message)
        {
            DeviceId = deviceId;
            DeviceName = deviceName;
        }

        public Guid DeviceId { get; }
        public string DeviceName { get; }
    }
}
