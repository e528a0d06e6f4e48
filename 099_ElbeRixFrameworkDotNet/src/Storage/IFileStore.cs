using System;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Framework.DotNet.Storage
{
    /// <summary>
    /// Reads and writes files by name, optionally inside a sub path of the store.
    /// </summary>
    public interface IFileStore
    {
        void DeleteFile(string filename, string subPath = "");
        bool FileExists(string filename, string subPath = "");
        Stream ReadFile(string filename, string subPath = "");
        /// <summary>
        /// The writer fills the stream that the store opens for the file.
        /// </summary>
        ValueTask WriteFile(string filename, Func<Stream, ValueTask> writer, string subPath = "");
    }
}
