using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Search;

/// <summary>
/// Search over apps, packages and inboxes, plus lookup of executions that are already running.
/// </summary>
public interface ISearchProvider
{
    /// <summary>
    /// Get execution id from running application
    /// </summary>
    IMaybe<ExecutionId> ExecutionIdOfStartedApplication(AppId appId);

    /// <summary>
    /// Get execution id from running inbox task
    /// </summary>
    Task<IMaybe<ExecutionId>> ExecutionIdOfStartedInboxTask(InboxTask task);

    /// <summary>
    /// Query data for list of items such as application packages, applications or inboxes
    /// </summary>
    IReadOnlyList<SearchResult> Search(string text, ApplicationPackageId? applicationPackageId);

    /// <summary>
    /// Recent application lists
    /// </summary>
    IReadOnlyList<SearchResult> GetRecentApplications();
}
