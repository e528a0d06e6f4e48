/*
 * Makes sure the app holds the Bluetooth and both location permissions, asking through the current
 * top activity.
 */
using AndroidX.AppCompat.App;
using ElbeRix.Flow.Client.Presenter.Shared.Bluetooth;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    public class BluetoothPermissionHandler : IBluetoothPermissionHandler
    {
        private readonly ITopActivity _topActivityResolver;
        private readonly PermissionHandler _permissionHandler;
        private readonly IEnumerable<string> _requiredPerms = new List<string>() { global::Android.Manifest.Permission.Bluetooth, global::Android.Manifest.Permission.AccessFineLocation, global::Android.Manifest.Permission.AccessCoarseLocation };

        public BluetoothPermissionHandler(ITopActivity topActivityResolver, PermissionHandler permissionHandler)
        {
            _topActivityResolver = topActivityResolver;
            _permissionHandler = permissionHandler;
        }

        public async Task<bool> RequestBluetoothPermission() => 
            await _topActivityResolver.Get().Match(
                async activity =>
                {
                    if (_permissionHandler.HasPermissions(activity, _requiredPerms))
                        return true;

                    return await _permissionHandler.RequestPermissionAsync(_requiredPerms) == global::Android.Content.PM.Permission.Granted;
                },
                () => Task.FromResult(false));
    }
}
