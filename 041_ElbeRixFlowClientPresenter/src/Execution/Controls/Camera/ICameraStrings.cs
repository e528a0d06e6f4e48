/*
 * Supplies the display strings a camera view needs: the choose dialog message and title, library,
 * camera and file options, cancel, capture and retake labels, and messages for blocked camera
 * access, disabled permissions and no cameras found.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera
{
    public interface ICameraStrings
    {
        string ChooseMessage { get; }
        string ChooseTitle { get; }
        string Library { get; }
        string Camera { get; }
        string SelectCamera { get; }
        string ChooseFile { get; }
        string Cancel { get; }
        string CameraRetakeImageText { get; }
        string CameraCaptureImageText { get; }
        string CameraAccessBlockedText { get; }
        string EnableCameraPermissionsText { get; }
        string NoCamerasText { get; }
    }
}
