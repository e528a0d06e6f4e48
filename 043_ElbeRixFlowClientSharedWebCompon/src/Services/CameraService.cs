/*
 * Declares the camera unavailable and completes every TakePicture request at once with none, so no
 * picture data is ever produced.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Camera;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Services;

public class CameraService: ICameraService
{
    public bool IsCameraAvailable() => false;

    public Task<IMaybe<FileInputData>> TakePicture()
    {
        return Task.FromResult(Actually.No<FileInputData>());
    }
}
