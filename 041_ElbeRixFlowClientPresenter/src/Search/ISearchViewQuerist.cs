/*
 * Read-side queries behind the search view. Per-app lookups take both the package id and the app
 * id and return IMaybe values, so callers must handle an absent result. Package lookups take only
 * the package id. GetAllItems filters by a title predicate and mixes package ids and app tuples in
 * one Either sequence.
 */
using System.Collections.Generic;
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Home.Contextual;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Search;

public interface ISearchViewQuerist
{
    IMaybe<string> Title(ApplicationPackageId appPackageId, AppId id);
    IMaybe<string> Description(ApplicationPackageId appPackageId, AppId id);
    IMaybe<string> Icon(ApplicationPackageId appPackageId, AppId id);
    IMaybe<string> Color(ApplicationPackageId appPackageId, AppId id);
    /// <summary>
    /// HasErrors is also a maybe, so an unknown state stays separate from false.
    /// </summary>
    IMaybe<bool> HasErrors(ApplicationPackageId appPackageId, AppId id);
    IMaybe<AppArchitectureType> GetAppArchitectureType(ApplicationPackageId appPackageId, AppId id);
    IMaybe<string> TitleOfAppPackage(ApplicationPackageId id);
    IMaybe<string> ColorOfAppPackage(ApplicationPackageId id);
    IMaybe<string> IconOfAppPackage(ApplicationPackageId id);
    /// <summary>
    /// IsInbox and the flag queries after it return plain values, not maybes.
    /// </summary>
    bool IsInbox(ApplicationPackageId appPackageId, AppId id);
    /// <summary>
    /// Returns the task count as a string rather than a number.
    /// </summary>
    string NumberOfTasks(AppId inboxId);
    bool IsDiagnosticEnabled();
    bool IsApplicationPaused(AppId appId);
    bool IsAppFavorized(AppId appId);
    IMaybe<ExecutionId> ExecutionIdOfStartedApplication(AppId applicationId);
    Task<IMaybe<ExecutionId>> ExecutionIdOfStartedInboxTask(InboxTask task);
    IMaybe<string> VersionNumberOfApplication(
        ApplicationPackageId applicationPackageId,
        AppId applicationId
    );

    /// <summary>
    /// Get all items of interest.
    /// </summary>
    IEnumerable<
        Either<
            ApplicationPackageId,
            (ApplicationPackageId PackageId, AppId AppId, bool IsRecent)
        >
    > GetAllItems(System.Predicate<string> titleSearch);

    /// <summary>
    /// Get all recent apps.
    /// </summary>
    IEnumerable<(ApplicationPackageId PackageId, AppId AppId, bool IsRecent)> RecentApps { get; }
}
