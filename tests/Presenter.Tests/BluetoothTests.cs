/*
 * Checks that the Bluetooth service reports a failed connect when the device never answers. One
 * fake object serves as the adapter factory, the adapter and the permission handler. Its connect
 * waits until its token is cancelled, and the test then reads the service's status and the failure
 * callback.
 */
using ElbeRix.Flow.Client.Presenter.Impl.Bluetooth;
using ElbeRix.Flow.Client.Presenter.Shared.Bluetooth;
using ElbeRix.Flow.Strings;
using Plugin.BLE.Abstractions.Contracts;

namespace Presenter.Tests;

public class BluetoothTests
{
    /// <summary>
    /// An adapter that is on and whose device never answers, so a connect waits for its token.
    /// </summary>
    private sealed class SilentAdapter : IBluetoothAdapterFactory, IBluetoothAdapter, IBluetoothPermissionHandler
    {
        /// <summary>
        /// Create ignores every callback and returns the same instance, so the service talks to
        /// this object as its adapter.
        /// </summary>
        public IBluetoothAdapter Create(Action<IDevice> a, Action<IDevice> l, Action<IDevice> d, Action t, Action<BluetoothState> s) => this;
        public BluetoothState State => BluetoothState.On;
        public bool IsScanning => false;
        public Task StartScanningForDevices(ServiceId serviceId) => Task.CompletedTask;
        public Task StopScanningForDevices() => Task.CompletedTask;
        /// <summary>
        /// Task.Delay with Timeout.Infinite ends only when the token is cancelled, and it then
        /// throws; the return is never reached, so the connect ends only through the service's
        /// cancellation.
        /// </summary>
        public async Task<IDevice> ConnectToKnownDevice(DeviceId deviceId, CancellationToken token) { await Task.Delay(Timeout.Infinite, token); return null; }
        public Task DisconnectDevice(IDevice device) => Task.CompletedTask;
        public Task<bool> RequestBluetoothPermission() => Task.FromResult(true);
    }

    [Fact]
    public async Task ReportsAConnectThatTimesOutAsFailed()
    {
        var adapter = new SilentAdapter();
        var service = new BluetoothService(adapter, new BluetoothStrings(() => new Translations("en")), adapter, new Device());
        var failures = new List<string>();

        // The assertions follow the await directly, so the test expects Start to return only once
        // the connect has given up. Each failure message is collected through failures.Add.
        await service.Start("scale", new DeviceId(Guid.NewGuid()), new ServiceId(Guid.NewGuid()), new CharacteristicId(Guid.NewGuid()), _ => { }, failures.Add);

        Assert.Equal(BluetoothStatus.FailedToConnect, service.CurrentState().Status);
        Assert.Single(failures);
    }
}
