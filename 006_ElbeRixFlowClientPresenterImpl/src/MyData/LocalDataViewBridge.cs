/*
 * Lists and looks up apps that have preload (local) data, gives each a download status from the
 * preload service, and starts downloads for chosen apps. Every call reads the client state afresh
 * through the application state reader. When there is no client container or no state, the list is
 * empty and the single lookup returns None. The status comes from a fixed sequence of preload
 * service queries, in which the first match wins.
 */
using Client.Core;
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.MyData;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.MyData;

public class LocalDataViewBridge : ILocalDataViewQuerist, ILocalDataViewMutator
{
    private readonly IApplicationStateReader _stateReader;
    private readonly IPreloadConfigurationService _preloadConfigurationService;
    private readonly IPreloadService _preloadService;
    
    public LocalDataViewBridge(IApplicationStateReader stateReader, IPreloadConfigurationService preloadConfigurationService, IPreloadService preloadService)
    {
        _stateReader = stateReader;
        _preloadConfigurationService = preloadConfigurationService;
        _preloadService = preloadService;
    }
    
    /// <summary>
    /// Empty when the reader has no client container or the container holds no state yet.
    /// </summary>
    private IMaybe<ClientState> GetClientState()
    {
        return _stateReader
            .GetClientContainer()
            .Bind(c => ((IClientStateReader)c).TryGetState());
    }

    /// <summary>
    /// Statuses are awaited one app at a time, so each item is yielded only after its status
    /// queries finish. With no client state nothing is yielded.
    /// </summary>
    public async IAsyncEnumerable<AppWithLocalData> GetApplicationsWithLocalDataResources()
    {
        var preloadApps = GetClientState()
            .Match(
                c => c.FindPreloadApps(), 
                () => []
            );
        
        foreach (var (app, packageId) in preloadApps)
        {
            var status = await GetAppLocalDataStatus(new AppVersionReference(app.AppId, app.VersionId));
            
            yield return new AppWithLocalData(app.AppId, app.VersionId, packageId, app.Title, app.Icon, app.Color, status);
        }
    }

    /// <summary>
    /// FindApp is keyed on the app id alone, so the version in the result is the one from the
    /// reference. The package id, title, icon and colour come from the found app info.
    /// </summary>
    public async Task<IMaybe<AppWithLocalData>> GetApplicationWithLocalDataResources(AppVersionReference reference)
    {
        if (!GetClientState().TryGetValue(out var clientState))
        {
            return new None<AppWithLocalData>();
        }

        if (!clientState.FindApp(reference.AppId).TryGetValue(out var appInfo))
        {
            return new None<AppWithLocalData>();
        }
        
        var status = await GetAppLocalDataStatus(reference);

        return new Some<AppWithLocalData>(new AppWithLocalData(
            reference.AppId, 
            reference.AppVersion, 
            appInfo.package.Id, 
            appInfo.app.Title, 
            appInfo.app.Icon, 
            appInfo.app.Color, 
            status));
    }
    
    public async ValueTask<IReadOnlyList<AppVersionReference>> GetAppsByPreloadReference(PreloadReference preloadReference)
    {
        return await _preloadConfigurationService.GetAppsByPreloadReference(preloadReference).ToListAsync();
    }

    /// <summary>
    /// The checks run in priority order and the first true one decides. For example, an app with
    /// one failed and one expired resource reports Error, and a resource still processing reports
    /// Downloading whatever else is true. None covers every remaining case, such as resources that
    /// are not all processed and have no failure or expiry.
    /// </summary>
    private async ValueTask<DownloadStatus> GetAppLocalDataStatus(AppVersionReference reference)
    {
        if (await _preloadService.IsProcessingPreloadResourcesForApp(reference))
        {
            return DownloadStatus.Downloading;
        }

        if (await _preloadService.HasAnyPreloadResourceFailedForApp(reference))
        {
            return DownloadStatus.Error;
        }

        if (await _preloadService.IsAnyPreloadResourceExpiredForApp(reference))
        {
            return DownloadStatus.Expired;
        }

        if (await _preloadService.HasProcessedAllResources(reference))
        {
            return DownloadStatus.Successful;
        }

        return DownloadStatus.None;
    }

    public void StartDownloadLocalDataResourcesForApps(IEnumerable<AppWithLocalData> appWithPreloadData)
    {
        // Select is lazy, so each app becomes an id, version and package reference only when the
        // preload service enumerates the sequence.
        _preloadService.ProcessPreloadResourcesForApps(appWithPreloadData.Select(app => new AppVersionPackageReference(app.AppId, app.AppVersion, app.PackageId)));
    }
}
