/*
 * Runs a barcode scan with overlay and scan-area options and yields a string.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.MvvmCross.Services.Interfaces
{
    public interface IBarcodeScannerService
    {
        Task<string> DoScan(bool useCustomOverlay, bool isStandardScanArea);
    }
}
