using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Framework.Storage;

namespace ElbeRix.Flow.Client.Presenter.Impl
{
    /// <summary>
    /// Keeps the address of the last Flow server among the client's preferences.
    /// </summary>
    public class PreferencesPreviousAddressStorage : IPreviousServerAddressStorage
    {
        private const string Key = "PreviousServerAddress";
        private readonly IPreferencesStore _store;

        public PreferencesPreviousAddressStorage(IPreferencesStore store) => _store = store;

        public IMaybe<string> Get() => _store.GetString(Key);

        public void Put(string address) => _store.PutString(Key, address);
    }

    public static class PersistentStorageExtensions
    {
        /// <summary>
        /// The workflow storage is handed on as it is: it finds its entries by key itself.
        /// </summary>
        public static IPersistentStorage ToIndexedContainer(this IPersistentStorage storage) => storage;
    }
}
