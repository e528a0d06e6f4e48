/*
 * Reports camera availability and takes a picture, returning an IMaybe so callers must handle
 * having no file.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.Camera
{
    public interface ICameraService
    {
        bool IsCameraAvailable();
        Task<IMaybe<FileInputData>> TakePicture();
    }
}
