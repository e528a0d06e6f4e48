/*
 * Supplies an IExternalScanner; how it is chosen is up to implementations.
 */
namespace ElbeRix.Flow.Client.Presenter.Scanner
{
    public interface IExternalScannerFactory
    {
        IExternalScanner GetExternalScanner();
    }
}
