using System;
using AndroidX.AppCompat.App;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    /// <summary>
    /// Holds the activity currently on top and tells subscribers the type of each activity put
    /// there. Put replaces the held activity and publishes its type. Remove clears the slot only
    /// when given the activity it holds, so a late Remove from an activity already replaced leaves
    /// the newer one in place.
    /// </summary>
    public class TopActivityContainer : ITopActivity
    {
        private IMaybe<AppCompatActivity> _activity = Actually.No<AppCompatActivity>();
        private readonly SingleSubscriber<Type> _subscriber = new();

        public void Put(AppCompatActivity activity)
        {
            _activity = activity.ToSome();
            _subscriber.Publish(activity.GetType());
        }

        public void Remove(AppCompatActivity activity)
        {
            if (_activity.ValueEquals(activity))
                _activity = Actually.No<AppCompatActivity>();
        }

        public IMaybe<AppCompatActivity> Get() => _activity;

        public ISubscriber<Type> GetSubscriber()
        {
            return _subscriber;
        }
    }
}
