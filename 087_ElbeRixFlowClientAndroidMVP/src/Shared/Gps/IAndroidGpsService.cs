/*
 * Android extension of the GPS service. IsGpsAvailable checks availability for an activity that
 * may be absent and can prompt for a solution; OnActivityResultHandler receives activity results
 * by request code and result.
 */
using Android.App;
using Android.Runtime;
using AndroidX.AppCompat.App;
using ElbeRix.Flow.Client.Presenter.Shared.Gps;
using ElbeRix.Framework.Util;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Gps
{
    public interface IAndroidGpsService : IGpsService
    {
        Task<bool> IsGpsAvailable(IMaybe<AppCompatActivity> context, bool promptSolution);

        bool OnActivityResultHandler(int requestCode, [GeneratedEnum] Result resultCode);
    }
}
