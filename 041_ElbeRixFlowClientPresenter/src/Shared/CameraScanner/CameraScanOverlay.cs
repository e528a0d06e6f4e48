/*
 * Camera scan overlay kinds: Regular, the default, or QrCode.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.CameraScanner
{
    public enum CameraScanOverlay
    {
        Regular,
        QrCode
    }
}
