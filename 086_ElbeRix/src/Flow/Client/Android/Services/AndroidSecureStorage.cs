/*
 * Maps the client's secure-storage interface onto the CrossSecureStorage plugin, one plugin call
 * per method, keyed by entry id. ReadEntry passes null as the default, so a missing id reads back
 * as null.
 */
using ElbeRix.Flow.Client.Runtime.Persistence;
using Plugin.SecureStorage;

namespace ElbeRix.Flow.Client.Android.Services
{
    public class AndroidSecureStorage : IClientSecureStorage
    {
        public void AddEntry(string id, string value)
        {
            CrossSecureStorage.Current.SetValue(id, value);
        }

        public void DeleteEntry(string id)
        {
            CrossSecureStorage.Current.DeleteKey(id);
        }

        public bool HasEntry(string id)
        {
            return CrossSecureStorage.Current.HasKey(id);
        }

        public string ReadEntry(string id)
        {
            return CrossSecureStorage.Current.GetValue(id, null);
        }
    }
}
