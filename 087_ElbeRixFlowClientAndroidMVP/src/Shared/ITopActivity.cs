/*
 * Gives the current top activity, wrapped in IMaybe, since there may be none.
 */
using AndroidX.AppCompat.App;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.MVP.Shared
{
    public interface ITopActivity
    {
        IMaybe<AppCompatActivity> Get();
    }
}
