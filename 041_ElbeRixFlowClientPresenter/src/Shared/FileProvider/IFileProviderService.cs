/*
 * Path-based file lookups, each wrapped in an IMaybe: stream, extension, name and size, plus type
 * by extension and deletion.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.FileProvider
{
    public interface IFileProviderService
    {
        /// <summary>
        /// The IMaybe is decided before the stream task is awaited.
        /// </summary>
        IMaybe<Task<System.IO.Stream>> GetFileStream(string path);
        IMaybe<string> GetFileExtension(string path);
        IMaybe<string> GetFileName(string path);
        IMaybe<long> GetFileSize(string path);
        FileGalleryFileType GetFileType(string extension);
        bool DeleteFile(string path);
    }
}
