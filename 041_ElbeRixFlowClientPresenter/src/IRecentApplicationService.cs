/*
 * Recently used app ids, with an asynchronous way to add one.
 */
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter;

public interface IRecentApplicationService
{
    IEnumerable<AppId> RecentApps { get; }
    ValueTask AddRecent(AppId appId);
}
