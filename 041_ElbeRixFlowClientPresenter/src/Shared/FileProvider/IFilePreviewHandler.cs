using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared.FileProvider
{
    //Handles platform specific parts of the file preview
    public interface IFilePreviewHandler
    {
        /// <summary>
        /// The name and extension decide how the platform opens the stream.
        /// </summary>
        Task PreviewFile(Stream stream, string name, string extension);
    }
}
