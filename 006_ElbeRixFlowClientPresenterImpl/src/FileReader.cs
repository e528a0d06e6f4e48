using System.IO;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Impl
{
    public class FileReader : IFileReader
    {
        /// <summary>
        /// Opens the file read-only, and the caller must dispose the stream.
        /// </summary>
        public Stream ReadFile(string path) => File.OpenRead(path);
    }
}
