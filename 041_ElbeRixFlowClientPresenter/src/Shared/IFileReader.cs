/*
 * Opens a file at a path as a Stream, synchronously.
 */
using System.IO;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface IFileReader
    {
        Stream ReadFile(string path);
    }
}
