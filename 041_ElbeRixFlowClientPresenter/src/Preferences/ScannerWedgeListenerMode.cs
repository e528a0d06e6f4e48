/*
 * Wedge listener modes None, PreSuffix and Enter; Keyboard aliases PreSuffix with value 1.
 */
namespace ElbeRix.Flow.Client.Presenter.Preferences
{
    public enum ScannerWedgeListenerMode
    {
        None,
        PreSuffix,
        Enter,
        Keyboard = PreSuffix
    }
}
