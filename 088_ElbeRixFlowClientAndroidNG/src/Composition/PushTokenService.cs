using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Notification;
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Composition
{
    /// <summary>
    /// Keeps the device's push token (from Firebase) and registers it with the server for the
    /// current session once both are there.
    /// </summary>
    public class PushTokenService : IPushTokenService
    {
        private readonly IPreferencesStore _store;
        private readonly string _key;
        private readonly System.Func<IMaybe<RuntimeSession>> _session;

        public PushTokenService(IPreferencesStore store, string key, System.Func<IMaybe<RuntimeSession>> session)
        {
            _store = store;
            _key = key;
            _session = session;
        }

        public void SaveToken(string token) => _store.PutString(_key, token);

        public async Task TryUpdateDeviceToken()
        {
            if (!_store.GetString(_key).TryGetValue(out var token) || !_session().TryGetValue(out var session))
            {
                return;
            }

            await session.UpdateDeviceToken(token);
        }
    }
}
