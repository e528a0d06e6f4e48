/*
 * Tracks at most one Bluetooth LE request and ties it to a device. Start records the request. If
 * the device memory knows a device for that service and characteristic, Start connects to it at
 * once; otherwise it calls the pick-device action and relies on DevicePicked later. DevicePicked
 * saves the chosen device so later Starts skip picking, starts the service and reports whether it
 * is then connected. IsRunning and GetRequest reflect only whether a request is recorded, not the
 * connection state.
 */
using System;
using System.Threading.Tasks;

using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.Bluetooth
{

    public class BleIntention : IBleIntention
    {
        private readonly IBluetoothConnectionService _service;
        private readonly IBleDeviceMemory _deviceMemory;
        private readonly Action _pickDevice;
        private readonly IDialogViewer _dialogViewer;

        /// <summary>
        /// Set by Start and cleared by Stop. DevicePicked acts only while it is present.
        /// </summary>
        private IMaybe<BleRequest> _currentRequest = Actually.No<BleRequest>();

        public BleIntention(
            IBluetoothConnectionService service,
            IBleDeviceMemory deviceMemory,
            Action pickDevice,
            IDialogViewer dialogViewer)
        {
            _service = service;
            _deviceMemory = deviceMemory;
            _pickDevice = pickDevice;
            _dialogViewer = dialogViewer;
        }

        public void Start(ServiceId serviceId, CharacteristicId characteristicId, Action<byte[]> onNext)
        {
            var request = new BleRequest(serviceId, characteristicId, onNext);
            // Recorded before the device lookup, so a later DevicePicked can use it when picking
            // is needed.
            _currentRequest = request.ToSome();
            if (_deviceMemory.GetPreviousDevice(serviceId, characteristicId).TryGetValue(out var previousDevice))
            {
                var (name, deviceId) = previousDevice;
                // Not awaited, so Start returns before the connection completes. Later failures
                // arrive through the dialog callback.
                _ = StartService(request, deviceId, name);
            }
            else
            {
                // No remembered device for this service and characteristic pair, so the user is
                // asked to pick one.
                _pickDevice();
            }
        }

        private async Task StartService(BleRequest request, DeviceId deviceId, string name)
        {
            // Failures the service reports through this callback are shown as a plain message
            // dialog without details or command.
            await _service.Start(name, deviceId, request.ServiceId, request.CharacteristicId, request.OnNext, ShowMessageDialog);
        }

        private void ShowMessageDialog(string message)
        {
            _dialogViewer.ShowMessageDialog(message, Actually.No<string>(), Actually.No<IStartableCommand>());
        }

        public Task<bool> DevicePicked(DeviceId deviceId, string name)
        {
            // Without a recorded request, for example after Stop, it returns false and saves
            // nothing.
            return _currentRequest.Match(
                async req =>
                {
                    // Saved before connecting, so the device is remembered even if this connection
                    // fails.
                    _deviceMemory.SaveDevice(deviceId, req.ServiceId, req.CharacteristicId, name);
                    await StartService(req, deviceId, name);
                    // Read after Start's task completes, so the result is the service state right
                    // after that attempt.
                    return _service.CurrentState().Status == BluetoothStatus.Connected;
                },
                () => Task.FromResult(false)
            );
        }

        public void Stop()
        {
            _currentRequest = Actually.No<BleRequest>();
            _service.Stop();
        }

        public bool IsRunning()
        {
            return _currentRequest.IsSome();
        }

        public IMaybe<(ServiceId, CharacteristicId)> GetRequest()
        {
            return _currentRequest.Select(c => (c.ServiceId, c.CharacteristicId));
        }
    }

    /// <summary>
    /// Immutable bundle of the service, characteristic and data callback that one Start call asked
    /// for.
    /// </summary>
    internal class BleRequest
    {
        public BleRequest(ServiceId serviceId, CharacteristicId characteristicId, Action<byte[]> onNext)
        {
            ServiceId = serviceId;
            CharacteristicId = characteristicId;
            OnNext = onNext;
        }

        public ServiceId ServiceId { get; }
        public CharacteristicId CharacteristicId { get; }
        public Action<byte[]> OnNext { get; }
    }

}
