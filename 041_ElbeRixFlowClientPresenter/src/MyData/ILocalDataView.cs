/*
 * View listing apps with local data, updated one app or many at a time, and navigating to an app
 * by AppId.
 */
namespace ElbeRix.Flow.Client.Presenter.MyData;

public interface ILocalDataView
{
    void Initialize(List<AppWithLocalData> apps);
    void UpdateItem(AppWithLocalData app);
    void UpdateItems(List<AppWithLocalData> apps);
    void TransitionToLocalDataContentView(global::Client.Glossary.AppId appId);
}
