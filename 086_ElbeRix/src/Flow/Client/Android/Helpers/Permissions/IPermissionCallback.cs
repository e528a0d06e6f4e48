/*
 * Callback with one method for a granted outcome and one that names a rejected permission.
 */
namespace ElbeRix.Flow.Client.Android.Helpers.Permissions
{
    public interface IPermissionCallback
    {
        void PermissionGranted();
        void PermissionRejected(string permission);
    }
}
