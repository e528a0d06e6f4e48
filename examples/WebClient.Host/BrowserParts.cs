/*
 * These are browser implementations of the client's online check and its secure and preference
 * storage. Both storages keep entries in dictionaries, so they last only as long as their
 * instance.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Flow.Client.Runtime.Persistence;
using Microsoft.JSInterop;

namespace WebClient.Host;

/// <summary>Online while the browser says so (navigator.onLine).</summary>
public class BrowserOnlineness(IJSInProcessRuntime js) : IOnlinenessStatusProvider
{
    /// <summary>
    /// Calls a page-side JavaScript function named isOnline synchronously.
    /// </summary>
    public bool IsOnline() => js.Invoke<bool>("isOnline");

    public async ValueTask WaitConnection(CancellationToken token)
    {
        while (!IsOnline())
        {
            // Polls every 100 ms until online; cancelling the token makes Task.Delay throw.
            await Task.Delay(100, token);
        }
    }
}

/// <summary>The client's secrets (device id, tokens), kept for the page's lifetime.</summary>
public class MemorySecureStorage : IClientSecureStorage
{
    private readonly Dictionary<string, string> _entries = new();

    public ValueTask AddEntry(string id, string value)
    {
        // The indexer overwrites an existing id.
        _entries[id] = value;
        return ValueTask.CompletedTask;
    }

    public ValueTask DeleteEntry(string id)
    {
        _entries.Remove(id);
        return ValueTask.CompletedTask;
    }

    public bool HasEntry(string id) => _entries.ContainsKey(id);

    /// <summary>
    /// An id that was never stored throws KeyNotFoundException.
    /// </summary>
    public string ReadEntry(string id) => _entries[id];
}

/// <summary>The preferences, kept for the page's lifetime.</summary>
public class MemoryPreferencesStorage : ElbeRix.Flow.Client.SharedWebComponents.Persistence.IPreferencesStorage
{
    private readonly Dictionary<string, byte[]> _entries = new();

    public void WritePreference(string id, Action<Stream> writer)
    {
        using var stream = new MemoryStream();
        // The writer fills a fresh buffer whose bytes replace any earlier value.
        writer(stream);
        _entries[id] = stream.ToArray();
    }

    /// <summary>
    /// Each read gets a new stream over the stored bytes.
    /// </summary>
    public Stream ReadPreference(string id) => new MemoryStream(_entries[id]);

    public bool HasPreference(string id) => _entries.ContainsKey(id);
}
