/*
 * Lists the local (preloaded) data resources of one app and can start their downloads. It resolves
 * the app from the current client state, then asks the preload configuration service which preload
 * references that app version uses and what each configuration is called. Each reference becomes a
 * LocalDataResource, with a status taken from the preload service and the stored preload state
 * collection. Each query reads that stored collection once and shares it across all references.
 * Starting downloads only hands references to the preload service, and later queries show the
 * progress as the Processing status.
 */
using Client.Core;
using Client.Core.Storage;
using Client.Glossary;
using Engine.Scripting2;
using ElbeRix.Flow.Client.Presenter.MyData;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.MyData;

public class LocalDataContentViewBridge : ILocalDataContentViewQuerist, ILocalDataContentViewMutator
{
    private readonly AppId _appId;
    private readonly IPreloadConfigurationService _preloadConfigurationService;
    private readonly IApplicationStateReader _applicationStateReader;
    private readonly IPreloadStateStorageReader _preloadStateStorageReader;
    private readonly IPreloadService _preloadService;

    public LocalDataContentViewBridge(AppId appId, IPreloadConfigurationService preloadConfigurationService, IApplicationStateReader applicationStateReader, IPreloadStateStorageReader preloadStateStorageReader, IPreloadService preloadService)
    {
        _appId = appId;
        _preloadConfigurationService = preloadConfigurationService;
        _applicationStateReader = applicationStateReader;
        _preloadStateStorageReader = preloadStateStorageReader;
        _preloadService = preloadService;
    }

    /// <summary>
    /// Holds the status-dependent fields of a LocalDataResource; GetLocalDataResourceInternal
    /// deconstructs it positionally, so the field order must match the LocalDataResource
    /// constructor arguments that follow the configuration name.
    /// </summary>
    private readonly record struct LocalDataResourceItem(
        DownloadStatus Status,
        IMaybe<string> ErrorMessage,
        IMaybe<DateTimeOffset> DownloadTime,
        IMaybe<DateTimeOffset> ExpirationDate);

    private async ValueTask<PreloadStateCollection> GetPreloadStateCollection()
    {
        var maybe = await _preloadStateStorageReader.ReadStateCollection();

        // When storage has no collection, a new one from PreloadStateCollection.Create is used, so
        // lookups later in the query need no absent case.
        return maybe.Otherwise(PreloadStateCollection.Create);
    }

    /// <summary>
    /// Checks happen in a fixed order: processing first, then stored state (Expired or Success),
    /// then a recorded failure, and otherwise NotDownloaded. A resource that is being processed
    /// therefore hides both its stored state and any failure, and a stored state hides an earlier
    /// failure. Only Success gets an expiration time, only Failure gets a message, and only the two
    /// stored-state cases get a download time (LatestWhen).
    /// </summary>
    private async ValueTask<LocalDataResourceItem> GetLocalDataResourceStatus(IMaybe<PreloadState> state, PreloadReference preloadReference, AppVersionReference appVersionReference)
    {
        if (_preloadService.IsProcessingPreloadResource(preloadReference))
        {
            return new LocalDataResourceItem(
                DownloadStatus.Processing,
                Maybe.None<string>(),
                Maybe.None<DateTimeOffset>(),
                Maybe.None<DateTimeOffset>());
        }
        else if (state.TryGetValue(out var preloadDataState))
        {
            // Expiry is decided by the preload service for this app version, not from the stored
            // state's timestamp.
            if (await _preloadService.IsPreloadResourceExpired(appVersionReference, preloadReference))
            {
                return new LocalDataResourceItem(
                    DownloadStatus.Expired,
                    Maybe.None<string>(),
                    Maybe.Some(preloadDataState.LatestWhen),
                    Maybe.None<DateTimeOffset>());
            }
            else
            {
                return new LocalDataResourceItem(
                    DownloadStatus.Success,
                    Maybe.None<string>(),
                    Maybe.Some(preloadDataState.LatestWhen),
                    await _preloadService.GetExpirationTime(appVersionReference, preloadReference));
            }
        }
        else if (_preloadService.GetPreloadResourceFailure(preloadReference).TryGetValue(out var failure))
        {
            return new LocalDataResourceItem(
                DownloadStatus.Failure,
                Maybe.Some(failure.Message),
                Maybe.None<DateTimeOffset>(),
                Maybe.None<DateTimeOffset>());
        }
        else
        {
            return new LocalDataResourceItem(
                DownloadStatus.NotDownloaded,
                Maybe.None<string>(),
                Maybe.None<DateTimeOffset>(),
                Maybe.None<DateTimeOffset>());
        }
    }

    public string GetNameOfApp()
    {
        // Returns an empty string when the app cannot be resolved, so callers get no null.
        return GetApp(_appId)
            .Select(app => app.Title)
            .Otherwise(string.Empty);
    }

    public async ValueTask<List<LocalDataResource>> GetLocalDataResources()
    {
        if (!GetApp(_appId).TryGetValue(out var app))
        {
            // With no resolvable app there is no version to look up configurations for, so the
            // list is empty rather than an error.
            return [];
        }

        var stateCollection = await GetPreloadStateCollection();
        var appVersionReference = new AppVersionReference(_appId, app.VersionId);

        // Statuses are awaited one after another, and the result follows the enumeration order of
        // the configuration dictionary.
        return await (await GetPreloadReferencesWithConfigurationName(appVersionReference))
            .ToAsyncEnumerable()
            .SelectAwaitWithoutCancellation(configuration => GetLocalDataResourceInternal(configuration.Key, configuration.Value, stateCollection, appVersionReference))
            .ToListAsync();
    }

    public async ValueTask<IMaybe<LocalDataResource>> GetLocalDataResource(PreloadReference preloadReference)
    {
        if (!GetApp(_appId).TryGetValue(out var app))
        {
            return Maybe.None<LocalDataResource>();
        }

        var stateCollection = await GetPreloadStateCollection();
        var appVersionReference = new AppVersionReference(_appId, app.VersionId);
        var configurationsOfApp = await GetPreloadReferencesWithConfigurationName(appVersionReference);

        // A reference that is not configured for the app's current version gives None, even if a
        // stored state exists for it.
        if (configurationsOfApp.TryGetValue(preloadReference, out var configurationName))
        {
            return Maybe.Some(await GetLocalDataResourceInternal(preloadReference, configurationName, stateCollection, appVersionReference));
        }
        else
        {
            return Maybe.None<LocalDataResource>();
        }
    }

    private async ValueTask<LocalDataResource> GetLocalDataResourceInternal(PreloadReference preloadReference, string configurationName, PreloadStateCollection stateCollection, AppVersionReference appVersionReference)
    {
        // A missing stored state becomes None, which sends the status check to the failure or
        // NotDownloaded branches.
        IMaybe<PreloadState> state = stateCollection.PreloadStates.TryGetValue(preloadReference, out var collectionState)
            ? Maybe.Some(collectionState)
            : Maybe.None<PreloadState>();

        var (status, errorMessage, downloadTime, expirationDate) = await GetLocalDataResourceStatus(state, preloadReference, appVersionReference);

        return new LocalDataResource(preloadReference, configurationName, status, errorMessage, downloadTime, expirationDate);
    }

    private async ValueTask<IReadOnlyDictionary<PreloadReference, string>> GetPreloadReferencesWithConfigurationName(AppVersionReference appVersionReference)
    {
        return await _preloadConfigurationService.GetPreloadReferencesWithConfigurationNameOfApp(appVersionReference);
    }

    private IMaybe<App> GetApp(AppId appId)
    {
        // The app is found only if the client container exists, holds a state, and that state
        // finds the id; if any of these fails, the result is None.
        if (!_applicationStateReader
                .GetClientContainer()
                .Bind(c => c.TryGetState())
                .TryGetValue(out var clientState) ||
            !clientState
                .FindApp(appId)
                .TryGetValue(out var findResult))
        {
            return Maybe.None<App>();
        }
        else
        {
            // FindApp yields a pair, and the App is its second item.
            return Maybe.Some(
                findResult.Item2);
        }
    }

    public void StartDownloadLocalDataResources(IEnumerable<LocalDataResource> localDataResources)
    {
        // Requests go to the preload service in input order and are not awaited. An empty sequence
        // does nothing.
        foreach (var localDataResource in localDataResources)
        {
            _preloadService.ProcessPreloadResource(localDataResource.PreloadReference);
        }
    }
}
