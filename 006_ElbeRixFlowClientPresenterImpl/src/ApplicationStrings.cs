/*
 * Supplies the localized user-facing texts for application launch, update and failure messages
 * through IApplicationStrings by delegating each property to a Translations instance. The texts
 * cover update download, session loss, apps, inbox tasks and diagnostic runs saved with errors,
 * expired local data, and version, dependency and parameter problems that block a start.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl;

public class ApplicationStrings : IApplicationStrings
{
    /// <summary>
    /// Sole source of every string. Properties read from it on each access and keep nothing
    /// themselves, so each value is whatever this instance returns at that moment.
    /// </summary>
    private readonly Translations _translations;

    /// <summary>
    /// The instance is stored as given with no null check, so a null here surfaces as a
    /// NullReferenceException only when a property is first read.
    /// </summary>
    public ApplicationStrings(Translations translations)
    {
        _translations = translations;
    }

    public string DownloadingUpdateText => _translations.DownloadingUpdateText;
    public string NewVersionAvailableUpdateText => _translations.NewVersionAvailableUpdateText;
    public string UpdateText => _translations.UpdateText;
    public string NoSessionUserLoggedOutText => _translations.NoSessionUserLoggedOutText;
    public string UnableToResumePausedAppText => _translations.UnableToResumePausedAppText;
    public string CantStartApplicationSavedErrorsText => _translations.CantStartApplicationSavedErrorsText;

    public string CantStartInboxTaskSavedWithErrorsText =>
        _translations.CantStartInboxTaskSavedWithErrorsText;

    public string CantOpenInboxSavedWithErrorsText => _translations.CantOpenInboxSavedWithErrorsText;
    public string DownloadLocalDataRequiredText => _translations.DownloadLocalDataRequiredText;
    /// <summary>
    /// Unlike its neighbours, this name has no Text or Message suffix, but it is read from
    /// Translations in the same way.
    /// </summary>
    public string ExpiredLocalData => _translations.ExpiredLocalData;
    public string ExpiredAppNotAllowExpiredMessage => _translations.ExpiredAppNotAllowExpiredMessage;
    public string ExpiredInboxTaskNotAllowExpiredMessage => _translations.ExpiredInboxTaskNotAllowExpiredMessage;

    public string CantStartDiagnosticRunAppSavedWithErrorsText =>
        _translations.CantStartDiagnosticRunAppSavedWithErrorsText;

    public string UnableToRunApplicationDueToVersion => _translations.UnableToRunApplicationDueToVersion;

    public string UnableToRunApplicationDueToDependenciesIsDownloading =>
        _translations.UnableToRunApplicationDueToDependenciesIsDownloading;

    public string UnableToRunApplicationDueToMismatchedParameters =>
        _translations.UnableToRunApplicationDueToMismatchedParameters;

    public string UnableToRunApplicationDueToMissingParameters =>
        _translations.UnableToRunApplicationDueToMissingParameters;

    public string UnableToStartApplication => _translations.UnableToStartApplication;
    public string CouldNotOpenTitle => _translations.CouldNotOpenTitle;
    public string CouldNotFindApplicationVersionMessage => _translations.CouldNotFindApplicationVersionMessage;
}
