/*
 * Presenter for a Bluetooth device picker page, with startable commands to initialize, scan,
 * select a BleDevice and handle closing.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Bluetooth;

namespace ElbeRix.Flow.Client.Presenter.Execution.BLE.Picker
{
    public interface IBleDevicePickerPresenter : IPagePresenter<IBleDevicePickerView>
    {
        IStartableCommand OnInitialize { get; }
        IStartableCommand OnScan { get; }
        IStartableCommand<BleDevice> OnSelectDevice { get; }
        IStartableCommand OnClosed { get; }
    }
}
