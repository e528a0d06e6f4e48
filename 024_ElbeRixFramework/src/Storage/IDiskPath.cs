using System;
using System.Threading.Tasks;

namespace ElbeRix.Framework.Storage
{
    /// <summary>
    /// An interface that defines a scope block which is able to provide a disk path to a storage entry.
    /// </summary>
    public interface IDiskPath : IDisposable
    {
        /// <summary>
        /// Returns a file system path to an entry in persistent storage.
        /// </summary>
        /// <returns>The disk path of the persistent data.</returns>
        ValueTask<string> GetPath();
    }
}
