/*
 * Reports that no camera scanner exists and answers every scan request with an already completed
 * none result, ignoring the overlay.
 */
using ElbeRix.Flow.Client.Presenter.Shared.CameraScanner;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Services;

public class CameraScannerService : ICameraScannerService
{
    public bool IsCameraScannerAvailable() => false;

    public Task<IMaybe<string>> TryScan(CameraScanOverlay overlay)
    {
        return Task.FromResult(Actually.No<string>());
    }
}
