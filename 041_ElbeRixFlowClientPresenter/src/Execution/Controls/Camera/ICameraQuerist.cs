/*
 * Reads a camera control's instance id, prompt and file info; HasValue answers synchronously,
 * whereas Value hands over the content Stream only through a Task.
 */
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera
{
    public interface ICameraQuerist
    {
        CameraInstanceId InstanceIdentifier();
        string Prompt();
        bool HasValue();
        Task<Stream> Value();
        FileInputData GetFileInfo();
    }
}
