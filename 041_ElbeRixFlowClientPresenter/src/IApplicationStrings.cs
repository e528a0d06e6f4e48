/*
 * Localized messages for the application shell: update prompts, a logged-out session, and the
 * reasons an application, inbox task, inbox or diagnostic run cannot start, resume or open.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter;

public interface IApplicationStrings : IStrings
{
    string DownloadingUpdateText { get; }

    string NewVersionAvailableUpdateText { get; }

    string UpdateText { get; }

    string NoSessionUserLoggedOutText { get; }

    string UnableToResumePausedAppText { get; }

    string CantStartApplicationSavedErrorsText { get; }

    string CantStartInboxTaskSavedWithErrorsText { get; }

    string CantOpenInboxSavedWithErrorsText { get; }

    string CantStartDiagnosticRunAppSavedWithErrorsText { get; }

    /// <summary>
    /// Messages about local data and expiry, followed by refusals caused by version, downloading
    /// dependencies, or mismatched or missing parameters.
    /// </summary>
    string DownloadLocalDataRequiredText { get; }

    string ExpiredLocalData { get; }

    string ExpiredAppNotAllowExpiredMessage { get; }

    string ExpiredInboxTaskNotAllowExpiredMessage { get; }

    string UnableToRunApplicationDueToVersion { get; }

    string UnableToRunApplicationDueToDependenciesIsDownloading { get; }

    string UnableToRunApplicationDueToMismatchedParameters { get; }

    string UnableToRunApplicationDueToMissingParameters { get; }

    string UnableToStartApplication { get; }

    /// <summary>
    /// Title and message pair for an application version that cannot be found.
    /// </summary>
    string CouldNotOpenTitle { get; }

    string CouldNotFindApplicationVersionMessage { get; }
}
