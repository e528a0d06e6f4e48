/*
 * Wraps opening a file reader and deleting a directory.
 */
using System.IO;

namespace ElbeRix.Flow.Installer.Services
{
    public interface IFileService
    {
        StreamReader StreamReader(string path);
        void DeleteDirectory(string path);
    }
}
