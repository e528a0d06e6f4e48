using System.Collections.Concurrent;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Impl;
using ElbeRix.Flow.Client.Presenter.Notification;
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Framework.Storage;

namespace ElbeRix.Flow.Client.SharedWebComponents.Services;

/// <summary>
/// The home logo kept as one file in the client's storage: the home view saves the server's logo
/// there, the login page reads it back, and a new login clears it.
/// </summary>
public class LogoStore(IPersistentStorage storage, string fileName, IExceptionCaughtLogger logger) : ILogoStore, IStreamLogoResolver
{
    public ValueTask SaveLogo(Func<Stream, ValueTask> writer) => storage.WriteEntry(fileName, writer);

    public bool ContainsLogo() => storage.ContainsEntry(fileName);

    public void ClearLogo()
    {
        if (ContainsLogo())
        {
            storage.DeleteEntry(fileName).AsTask().ContinueWith(t => logger.Caught(t.Exception), TaskContinuationOptions.OnlyOnFaulted);
        }
    }

    public ValueTask<Stream> GetLogoStream() => storage.ReadEntry(fileName);
}

/// <summary>
/// The column widths a user dragged in the grids of the running execution, by grid control and
/// column index; cleared when the user goes back home.
/// </summary>
public class GridColumnSizingCacheService
{
    private readonly ConcurrentDictionary<(Guid, int), double> _sizes = new();

    public IMaybe<double> GetColumnSize(Guid controlId, int index) =>
        _sizes.TryGetValue((controlId, index), out var size) ? size.ToSome() : Actually.No<double>();

    public void AddColumnSize(Guid controlId, int index, double size) => _sizes[(controlId, index)] = size;

    public void Clear() => _sizes.Clear();
}

/// <summary>
/// Keeps the device's push notification token in the preferences under its key and hands it to
/// the server for the current session.
/// </summary>
public class PushNotificationTokenService(string key, IPreferencesStore store, IApplicationStateReader stateReader,
    IApplicationStateWriter stateWriter) : IPushTokenService
{
    public void SaveToken(string token) => store.PutString(key, token);

    public async Task TryUpdateDeviceToken()
    {
        var token = store.GetString(key);
        var session = stateReader.ReadRuntimeSession();
        if (token.TryGetValue(out var value) && session.TryGetValue(out var runtimeSession))
        {
            await runtimeSession.UpdateDeviceToken(value);
        }
    }
}
