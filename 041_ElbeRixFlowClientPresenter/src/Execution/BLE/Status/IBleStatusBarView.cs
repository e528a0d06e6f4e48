/*
 * Status bar view that receives BluetoothUpdateData first through Initialize and then through each
 * Update.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Bluetooth;

namespace ElbeRix.Flow.Client.Presenter.Execution.BLE.Status
{
    public interface IBleStatusBarView
    {
        void Initialize(BluetoothUpdateData status);
        void Update(BluetoothUpdateData status);
    }
}
