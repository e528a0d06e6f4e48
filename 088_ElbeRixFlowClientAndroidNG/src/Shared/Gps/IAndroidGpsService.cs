/*
 * Extends IGpsService with Android-specific members. One checks GPS availability asynchronously
 * against an optional activity, with a flag saying whether to prompt for a solution. The other
 * handles an activity result and reports whether it did so by returning a bool.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Runtime;
using AndroidX.AppCompat.App;
using ElbeRix.Flow.Client.Presenter.Shared.Gps;
using ElbeRix.Framework.Util;

#nullable enable

namespace ElbeRix.Flow.Client.Android.NG.Shared.Gps
{
    public interface IAndroidGpsService : IGpsService
    {
        Task<bool> IsGpsAvailable(IMaybe<AppCompatActivity> context, bool promptSolution);

        bool OnActivityResultHandler(int requestCode, [GeneratedEnum] Result resultCode);
    }
}
