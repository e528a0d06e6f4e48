/*
 * Gets a scanned string value and answers with a bool.
 */
namespace ElbeRix.Flow.Client.Presenter.Scanner
{
    public interface IScannerListener
    {
        bool OnValue(string value);
    }
}
