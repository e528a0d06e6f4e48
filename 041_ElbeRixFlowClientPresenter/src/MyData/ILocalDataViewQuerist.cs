/*
 * Streams every app with local data, finds one by version reference as an IMaybe, and lists the
 * app versions that use a PreloadReference.
 */
using Client.Glossary;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.MyData;

public interface ILocalDataViewQuerist
{
    IAsyncEnumerable<AppWithLocalData> GetApplicationsWithLocalDataResources();
    Task<IMaybe<AppWithLocalData>> GetApplicationWithLocalDataResources(AppVersionReference reference);
    ValueTask<IReadOnlyList<AppVersionReference>> GetAppsByPreloadReference(
        PreloadReference preloadReference);
}
