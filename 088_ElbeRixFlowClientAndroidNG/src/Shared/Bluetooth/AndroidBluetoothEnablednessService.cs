using System.Threading.Tasks;
using Android.Bluetooth;
using AndroidX.Fragment.App;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Bluetooth
{
    /// <summary>
    /// Whether the device's Bluetooth is on; when it is off, the user is asked to turn it on.
    /// </summary>
    public class AndroidBluetoothEnablednessService
    {
        private readonly Fragment _fragment;

        public AndroidBluetoothEnablednessService(Fragment fragment)
        {
            _fragment = fragment;
        }

        public Task<bool> Enable()
        {
            var adapter = BluetoothAdapter.DefaultAdapter;
            if (adapter is null)
            {
                return Task.FromResult(false);
            }

            if (!adapter.IsEnabled)
            {
                _fragment.StartActivity(new global::Android.Content.Intent(BluetoothAdapter.ActionRequestEnable));
            }

            return Task.FromResult(adapter.IsEnabled);
        }
    }
}
