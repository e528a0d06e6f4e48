/*
 * Reports whether the device is online and whether automatic reloading is enabled.
 */
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Flow.Client.Presenter.Shared.Network;

namespace ElbeRix.Flow.Client.Presenter.Impl
{
    public class ConnectivityStatusProvider : IConnectivityStatusProvider
    {
        private readonly IOnlinenessStatusProvider _onlinenessStatusProvider;
        private readonly IPreferences _preferences;

        public ConnectivityStatusProvider(IOnlinenessStatusProvider onlinenessStatusProvider, IPreferences preferences)
        {
            _onlinenessStatusProvider = onlinenessStatusProvider;
            _preferences = preferences;
        }

        public bool IsOnline() => _onlinenessStatusProvider.IsOnline();
        
        /// <summary>
        /// The preference is read on every call, so a change takes effect at once without
        /// rebuilding this object.
        /// </summary>
        public bool ShouldUpdateAutomatically() => _preferences.ReloadMenuAutomatically;
    }
}
