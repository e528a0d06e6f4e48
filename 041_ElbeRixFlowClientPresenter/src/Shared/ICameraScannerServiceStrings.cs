/*
 * Flashlight and cancel labels for the camera scanner.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface ICameraScannerServiceStrings
    {
        string FlashLight { get; }
        string Cancel { get; }
    }
}
