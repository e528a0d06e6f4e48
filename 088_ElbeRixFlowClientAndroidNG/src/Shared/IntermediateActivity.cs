using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    /// <summary>
    /// Starts another app's screen (e.g. the camera) for a result; the intent can be completed just
    /// before it starts. The result comes back to the activity's OnActivityResult.
    /// </summary>
    public static class IntermediateActivity
    {
        public static Task StartAsync(Activity activity, Intent intent, int requestCode, Action<Intent> beforeStart = null)
        {
            beforeStart?.Invoke(intent);
            activity.StartActivityForResult(intent, requestCode);
            return Task.CompletedTask;
        }
    }
}
