/*
 * Remembers the most recently registered activity as an optional value. Remove clears it only when
 * the given activity is the one stored, so removing an older activity cannot wipe a newer one.
 */
using AndroidX.AppCompat.App;
using ElbeRix.Flow.Client.Android.MVP.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.MVP {
	public class TopActivityContainer : ITopActivity {
		private IMaybe<AppCompatActivity> _activity = Actually.No<AppCompatActivity>();

		public void Put(AppCompatActivity activity) {
			_activity = activity.ToSome();
		}

		public void Remove(AppCompatActivity activity) {
			if (_activity.ValueEquals(activity))
				_activity = Actually.No<AppCompatActivity>();
		}

		public IMaybe<AppCompatActivity> Get() {
			return _activity;
		}
	}
}
