/*
 * Reads an app's local data resources, a single resource by PreloadReference as an IMaybe, and the
 * app name.
 */
using Client.Glossary;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.MyData;

public interface ILocalDataContentViewQuerist
{
    ValueTask<List<LocalDataResource>> GetLocalDataResources();
    ValueTask<IMaybe<LocalDataResource>> GetLocalDataResource(PreloadReference preloadReference);
    string GetNameOfApp();
}
