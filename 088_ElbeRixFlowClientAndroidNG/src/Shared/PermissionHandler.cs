/*
 * Requests Android runtime permissions through the activity that ITopActivity currently reports
 * and turns the answer into a single Granted or Denied. The answer goes to one pending callback,
 * supplied either as an Action or through the returned Task. Only one request is tracked, so a new
 * request replaces the stored callback and an earlier unanswered one never gets a result.
 * Permissions already granted are skipped, and if none remain the callback fires at once with
 * Granted. Otherwise the system dialog opens, and the activity must forward its result to
 * OnRequestResult. With no top activity, nothing is requested and the callback stays pending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content.PM;
using Android.Runtime;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    public class PermissionHandler
    {
        private readonly ITopActivity _topActivity;
        /// <summary>
        /// OnRequestResult returns false for any other request code and leaves the pending callback
        /// untouched.
        /// </summary>
        private const int PermissionHandlerRequestCode = 48492;

        public PermissionHandler(ITopActivity topActivity)
        {
            _topActivity = topActivity;
        }

        private IMaybe<Action<Permission>> _callback = Actually.No<Action<Permission>>();

        private void RequestedResult(Permission result)
        {
            // The callback is cleared before its first use, so repeated results fire it at most
            // once and a request it starts keeps its own callback.
            _callback.IfSome(cb =>
            {
                _callback = Actually.No<Action<Permission>>();
                cb(result);
            });
        }

        public void RequestPermission(IEnumerable<string> permissions, Action<Permission> resultAction)
        {
            _callback = Actually.Yes(resultAction);
            ViewPostPermission(permissions);
        }

        public bool HasPermissions(global::Android.Content.Context context, IEnumerable<string> permissions)
        {
            return permissions.All(p =>
                ContextCompat.CheckSelfPermission(context,
                    p) == Permission.Granted);
        }

        private IEnumerable<string> DeniedPermissions(global::Android.Content.Context context, IEnumerable<string> permissions)
        {
            // CheckSelfPermission answers Granted or Denied, so this keeps exactly the permissions
            // that HasPermissions would fail on.
            return permissions.Where(p =>
                ContextCompat.CheckSelfPermission(context,
                    p) == Permission.Denied);
        }

        public Task<Permission> RequestPermissionAsync(IEnumerable<string> permissions)
        {
            var taskSource = new TaskCompletionSource<Permission>();
            // TrySetResult rather than SetResult, so a second result for the same task does not
            // throw.
            _callback = Actually.Yes<Action<Permission>>(perm => taskSource.TrySetResult(perm));
            ViewPostPermission(permissions);
            return taskSource.Task;
        }

        private void ViewPostPermission(IEnumerable<string> permissions)
        {
            _topActivity.Get().IfSome(activity =>
            {
                // For example, asking for camera and location with camera already granted sends
                // only location to the dialog.
                var requestPerms = DeniedPermissions(activity, permissions).ToArray();
                if (requestPerms.Any())
                    ActivityCompat.RequestPermissions(activity, requestPerms, PermissionHandlerRequestCode);
                else RequestedResult(Permission.Granted);
            });
        }

        public bool OnRequestResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            if (requestCode != PermissionHandlerRequestCode) return false;
            // Granted only if every result is granted; an empty result array means the request
            // was interrupted, so it counts as denied.
            RequestedResult(grantResults.Length > 0 && grantResults.All(x => x == Permission.Granted)
                ? Permission.Granted
                : Permission.Denied);
            return true;
        }
    }
}
