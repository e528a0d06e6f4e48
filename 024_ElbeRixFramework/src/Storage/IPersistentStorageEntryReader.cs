using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Framework.Storage
{
    /// <summary>
    /// An asynchronour entry reader which will read the contents of an entry in persistent storage.
    /// </summary>
    public interface IPersistentStorageEntryReader
    {
        /// <summary>
        /// Returns the contents of the data entry as a stream.
        /// </summary>
        /// <returns>A stream to the contents of the data entry</returns>
        ValueTask<Stream> Read();

        /// <summary>
        /// Returns whether the entry identified by this object exists in persistent storage.
        /// </summary>
        /// <returns>Whether the entry exist</returns>
        bool Exists();
    }
}
