/*
 * Holds two scanner preference objects, created with the settings and never replaced.
 */
namespace ElbeRix.Flow.Client.Presenter.Scanner;

public class ScannerSettings
{
    public ScannerPreference Symbol { get; } = new();
    public ScannerPreference Intermec { get; } = new();
}
