/*
 * Writes a camera control's value from an input Stream together with its FileInputData descriptor,
 * completing through a Task.
 */
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera
{
    public interface ICameraMutator
    {
        Task Save(Stream inputStream, FileInputData data);
    }
}
