/*
 * Adapts the cross-platform secure storage plugin to the client's secure storage interface,
 * storing string values by id. Writes and deletes run synchronously and return an already
 * completed ValueTask, so awaiting them never yields.
 */
using System.Threading.Tasks;
using Plugin.SecureStorage;
using ElbeRix.Flow.Client.Runtime.Persistence;

namespace ElbeRix.Flow.Client.Android.NG.Composition
{
    public class SecureStorage : IClientSecureStorage
    {
      public ValueTask AddEntry(string id, string value)
      {
        CrossSecureStorage.Current.SetValue(id, value);

        return new ValueTask();
      }

      public ValueTask DeleteEntry(string id)
      {
        CrossSecureStorage.Current.DeleteKey(id);

        return new ValueTask();
      }

      public bool HasEntry(string id)
      {
        return CrossSecureStorage.Current.HasKey(id);
      }

      public string ReadEntry(string id)
      {
        return CrossSecureStorage.Current.GetValue(id);
      }
    }
}
