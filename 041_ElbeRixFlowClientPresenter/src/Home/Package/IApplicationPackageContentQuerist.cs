/*
 * Read side of the package content screen, keyed by AppId: display texts, icons and colors for
 * apps and inboxes, favorite, error, paused and loading state, architecture type, running
 * executions and latest versions. ApplicationAndInboxIds pairs each id with a preload-data flag.
 * Two events report a change to one inbox's status and a change to favorites.
 */
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Home.Package;

public interface IApplicationPackageContentQuerist
{
    string TitleOfPackage();
    string TitleOfApplication(AppId applicationId);
    string DescriptionOfApplication(AppId applicationId);
    string IconOfApplication(AppId applicationId);
    string HexColorOfApplication(AppId applicationId);
    string VersionNumberOfApplication(AppId applicationId);
    bool IsAppFavorized(AppId applicationId);
    bool HasErrors(AppId applicationId);
    bool FailedDuringRefresh(AppId applicationId);
    AppArchitectureType GetAppArchitectureType(AppId applicationId);
    IEnumerable<(AppId id, bool hasPreloadData)> ApplicationAndInboxIds { get; }
    /// <summary>
    /// The fully qualified Framework.Util.IMaybe is needed because this file imports only
    /// Client.Glossary.
    /// </summary>
    Framework.Util.IMaybe<ExecutionId> ExecutionIdOfStartedApplication(AppId applicationId);
    bool IsApplicationPaused(AppId applicationId);
    bool IsDiagnosticEnabled();

    ApplicationPackageId CurrentPackage();

    Framework.Util.IMaybe<AppVersion> GetLatestAppVersion(AppId appId);
    
    string TitleOfInbox(AppId inboxId);
    string DescriptionOfInbox(AppId inboxId);
    string IconOfInbox(AppId inboxId);
    string HexColorOfInbox(AppId inboxId);
    string VersionNumberOfInbox(AppId inboxId);

    bool IsLoading(AppId inboxId);
    
    int NbrOfTaskOfInbox(AppId inboxId);

    bool IsLoadingInboxes();
    bool HasPreloadData(AppId applicationId);

    event EventHandler<AppId> OnInboxStatusChanged;
    event EventHandler OnFavoritesUpdated;
}
