/*
 * Maps preference reads and writes onto a persistent store, keyed by the preference id. Writes run
 * the synchronous writer inside the store's asynchronous write callback. Reads work only when the
 * store is an IOFilePersistentStorage; any other store throws.
 */
using ElbeRix.Flow.Client.Presenter.Impl;
using ElbeRix.Flow.Client.SharedWebComponents.Persistence;
using ElbeRix.Framework;
using ElbeRix.Framework.Storage;

namespace Elberix.Flow.Client.Web.Forms;

public class PreferencesStorage(IPersistentStorage persistentStorage) : IPreferencesStorage
{
  public void WritePreference(string id, Action<Stream> writer)
  {
    persistentStorage.WriteEntry(id, stream =>
    {
      writer(stream);
      return ValueTask.CompletedTask;
    });
  }

  public Stream ReadPreference(string id)
  {
    if (persistentStorage is IOFilePersistentStorage operStorage)
    {
      return operStorage.ReadEntrySync(id);
    }

    throw new ProgrammerSanityException("Unable to read from store with read preference none-sync for now.");
  }

  public bool HasPreference(string id)
  {
    return persistentStorage.ContainsEntry(id);
  }
}
