/*
 * External scanner kinds; Nullable is 0, the default value of the enum.
 */
namespace ElbeRix.Flow.Client.Presenter.Scanner
{
    public enum ExternalScannerType
    {
        Nullable,
        Intermec,
        Symbol
    }
}
