/*
 * Scan handling outcome; Ignore is an alias of NotHandled, value 1.
 */
namespace ElbeRix.Flow.Client.Presenter.Scanner
{
    public enum ScanReceiverResult
    {
        Handled,
        NotHandled,
        Ignore = NotHandled
    }
}
