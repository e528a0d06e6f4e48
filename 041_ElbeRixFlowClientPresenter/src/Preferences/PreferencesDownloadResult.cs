using ElbeRix.Flow.Client.Presenter.Scanner;

namespace ElbeRix.Flow.Client.Presenter.Preferences;

/// <summary>
/// Preferences and scanner settings read from a downloaded preferences file, with the file's time.
/// </summary>
public record PreferencesDownloadResult(
    IPreferences<AdministratorPreference> Preferences,
    ScannerPreferences Scanners,
    DateTimeOffset LastModified);
