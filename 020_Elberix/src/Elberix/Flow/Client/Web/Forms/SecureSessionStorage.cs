/*
 * Exposes SecureStorage as client secure storage, where each id maps to one encrypted file. The
 * asynchronous members do their work synchronously and return completed tasks. ReadEntry returns
 * an empty string for missing or unreadable entries.
 */
using ElbeRix.Flow.Client.Runtime.Persistence;

namespace Elberix.Flow.Client.Web.Forms;

public class SecureSessionStorage : IClientSecureStorage
{
  private readonly SecureStorage _storage;

  public SecureSessionStorage()
  {
    _storage = new SecureStorage();
  }
  public ValueTask AddEntry(string id, string value)
  {
    _storage.SetValue(id, value);
    return ValueTask.CompletedTask;
  }

  public ValueTask DeleteEntry(string id)
  {
    _storage.DeleteKey(id);
    return ValueTask.CompletedTask;
  }

  public bool HasEntry(string id)
  {
    return _storage.HasKey(id);
  }

  public string ReadEntry(string id)
  {
    return _storage.GetValue(id);
  }
}
