namespace Client.Core;

public interface IReadOnlyLoadManager<in T>
{
    bool IsDownloading(T id);
}

public interface IResetLoadManager
{
    Task Reset();
}

/// <summary>
/// Runs at most one download per id at a time and tells subscribers when an id starts and stops
/// downloading. Refresh downloads an id again only once refreshAfter has passed since its last
/// finished download; Reset waits for running downloads, then forgets when each id last finished.
/// </summary>
public class LoadManager<T>(TimeSpan refreshAfter) : IReadOnlyLoadManager<T>, IResetLoadManager
{
    private readonly Dictionary<T, Task> _running = new();
    private readonly Dictionary<T, DateTime> _finished = new();
    private readonly List<Action<T, bool>> _subscribers = new();

    public bool IsDownloading(T id) { lock (_running) return _running.ContainsKey(id); }

    public bool IsDownloading() { lock (_running) return _running.Count > 0; }

    public void SubscribeToAllDownloadStatusChanges(Action<T, bool> statusChanged) { lock (_subscribers) _subscribers.Add(statusChanged); }

    public void Refresh(T id, Func<T, Task> download)
    {
        lock (_running)
            if (_finished.TryGetValue(id, out var at) && DateTime.UtcNow - at < refreshAfter) return;
        StartDownloading(id, download);
    }

    public async Task Reset()
    {
        Task[] running;
        lock (_running) running = _running.Values.ToArray();
        await Task.WhenAll(running.Select(t => t.ContinueWith(_ => { })));
        lock (_running) _finished.Clear();
    }

    public void StartDownloading(T id, Func<T, Task> download)
    {
        lock (_running)
        {
            if (_running.ContainsKey(id)) return;
            _running[id] = Run(id, download);
        }
    }

    private async Task Run(T id, Func<T, Task> download)
    {
        await Task.Yield();
        Notify(id, true);
        try { await download(id); }
        finally
        {
            lock (_running) { _running.Remove(id); _finished[id] = DateTime.UtcNow; }
            Notify(id, false);
        }
    }

    private void Notify(T id, bool downloading)
    {
        Action<T, bool>[] subscribers;
        lock (_subscribers) subscribers = _subscribers.ToArray();
        foreach (var s in subscribers) s(id, downloading);
    }
}
