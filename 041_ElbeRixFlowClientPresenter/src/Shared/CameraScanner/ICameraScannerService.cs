/*
 * Checks camera scanner availability and tries a scan with an overlay, returning the text as an
 * IMaybe.
 */
using System.Threading.Tasks;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.CameraScanner
{
    public interface ICameraScannerService
    {
        bool IsCameraScannerAvailable();
        Task<IMaybe<string>> TryScan(CameraScanOverlay overlay);
    }
}
