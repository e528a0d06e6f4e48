/*
 * Asks the current top activity for Android runtime permissions and reduces the outcome to one
 * Granted or Denied value, delivered to a callback or through a task. Only one pending callback is
 * held, so a new request replaces an unanswered one, which then never hears back. The activity
 * must forward its permission results to OnRequestResult, which accepts only the fixed request
 * code below. Permissions already granted are filtered out first, and if none remain the result
 * arrives at once without showing a system prompt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content.PM;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using AndroidX.AppCompat.App;
using Android.Content;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.MVP.Shared
{
	public class PermissionHandler
	{
		readonly ITopActivity _topActivity;
		const int PermissionHandlerRequestCode = 48492;
		/// <summary>
		/// Pending receiver of the next result; shared by the callback and task forms of a request.
		/// </summary>
		IMaybe<Action<Permission>> _callback = Actually.No<Action<Permission>>();

		public PermissionHandler(ITopActivity topActivity)
		{
			_topActivity = topActivity;
		}

		private void RequestedResult(Permission result)
		{
			// The callback is cleared before its call so a repeated result cannot invoke it twice
			// and a request it starts keeps its own callback.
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

		public bool HasPermissions(Context context, IEnumerable<string> permissions) => permissions.All(p => ContextCompat.CheckSelfPermission(context, p) == Permission.Granted);

		private IEnumerable<string> DeniedPermissions(Context context, IEnumerable<string> permissions) => permissions.Where(p => ContextCompat.CheckSelfPermission(context, p) == Permission.Denied);

		public Task<Permission> RequestPermissionAsync(IEnumerable<string> permissions)
		{
			var taskSource = new TaskCompletionSource<Permission>();
			// TrySetResult ignores a second result instead of throwing if the task already
			// completed.
			_callback = Actually.Yes<Action<Permission>>(perm => taskSource.TrySetResult(perm));

			ViewPostPermission(permissions);

			return taskSource.Task;
		}

		private void ViewPostPermission(IEnumerable<string> permissions) => _topActivity.Get().IfSome(activity =>
		{
			// Materialized once so the permission check is not run again between Any and the
			// request call.
			var deniedPermissions = DeniedPermissions(activity, permissions).ToArray();
			if (deniedPermissions.Any())
			{
				ActivityCompat.RequestPermissions(activity, deniedPermissions, PermissionHandlerRequestCode);
			}
			else
			{
				// Nothing left to ask: the result is delivered synchronously, before the
				// requesting method returns.
				RequestedResult(Permission.Granted);
			}
		});

		public bool OnRequestResult(int requestCode, string[] permissions, [global::Android.Runtime.GeneratedEnum] Permission[] grantResults)
		{
			// Returning false lets the caller pass results for other request codes on to other
			// handlers.
			if (requestCode != PermissionHandlerRequestCode) return false;
			// An empty grantResults means the request was interrupted, so it counts as denied.
			RequestedResult(grantResults.Length > 0 && grantResults.All(x => x == Permission.Granted) ? Permission.Granted : Permission.Denied);
			return true;
		}
	}
}
