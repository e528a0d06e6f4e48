/*
 * Outcome of applying scanner settings, including an unsupported platform case.
 */
namespace ElbeRix.Flow.Client.Presenter.Scanner
{
    public enum ScannerSettingsUpdateResult
    {
        Updated,
        NothingToUpdate,
        UnsupportedPlatform
    }
}
