/*
 * Scanner listener that ignores every value and always reports it as not consumed.
 */
namespace ElbeRix.Flow.Client.Presenter.Scanner
{
    public class NullScannerListener : IScannerListener
    {
        public bool OnValue(string value)
        {
            return false;
        }
    }
}
