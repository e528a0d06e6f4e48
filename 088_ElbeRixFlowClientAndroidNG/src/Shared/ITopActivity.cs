/*
 * Returns the current top activity as an optional IMaybe value, along with a subscriber of
 * System.Type values.
 */
using AndroidX.AppCompat.App;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

#nullable enable

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    public interface ITopActivity
    {
        IMaybe<AppCompatActivity> Get();

        ISubscriber<System.Type> GetSubscriber();
    }
}
