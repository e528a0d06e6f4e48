/*
 * Requests Bluetooth permission and reports the outcome as a bool.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared.Bluetooth
{
    public interface IBluetoothPermissionHandler
    {
        Task<bool> RequestBluetoothPermission();
    }
}
