/*
 * Checks whether a file can be resized and resizes it to a FileSizeMode.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared.FileProvider
{
    public interface IFileResizer
    {
        bool IsResizable(FileInputData file);
        Task<FileInputData> ResizeFile(FileInputData file, FileSizeMode sizeMode);
    }
}
