using System;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Framework.Storage
{
    /// <summary>
    /// An asynchronous data entry writer which will write contents to a location in persistent storage
    /// </summary>
    public interface IPersistentStorageEntryWriter
    {
        /// <summary>
        /// Asynchronously clears the data entry of any contents, leaving the data entry empty
        /// </summary>
        ValueTask Clear();

        /// <summary>
        /// Asynchronously writes the contents of the data entry when called.
        /// </summary>
        /// <param name="writer">A method which is invoked when the data entry is available for writing.</param>
        ValueTask Write(Func<Stream, ValueTask> writer);
    }
}
