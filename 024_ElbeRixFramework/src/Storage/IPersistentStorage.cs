using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Framework.Storage
{
    /// <summary>
    /// An interface defining a storage that stores data entries that persists beyond
    /// a process boundary.
    /// </summary>
    public interface IPersistentStorage
    {
        /// <summary>
        /// All identifiable entries within this container
        /// </summary>
        IEnumerable<string> Entries { get; }

        /// <summary>
        /// All identifiable subsectors within this container
        /// </summary>
        IEnumerable<string> SubsectorsIds { get; }

        /// <summary>
        /// Whether disk paths can be retrieved.
        /// </summary>
        bool CanGetDiskPaths { get; }

        /// <summary>
        /// Returns whether an entry identified by the supplied id exist.
        /// </summary>
        /// <param name="id">The identity of the entry</param>
        /// <returns>Whether an entry exists</returns>
        bool ContainsEntry(string id);

        /// <summary>
        /// Returns whether a subsector identified by the supplied id exist.
        /// </summary>
        /// <param name="id">The identity of the subsector</param>
        /// <returns>Whether the subsector exists</returns>
        bool ContainsSubsector(string id);

        /// <summary>
        /// Returns the contents of an entry as a stream.
        /// </summary>
        /// <param name="id">The identity of the entry which will be read</param>
        /// <returns>Stream to the contents</returns>
        ValueTask<Stream> ReadEntry(string id);

        /// <summary>
        /// Writes an entry identified by <paramref name="id"/> to the data store.
        /// If the entry already exist, it will be overwritten.
        /// </summary>
        /// <param name="id">The identity of the entry which will be written</param>
        /// <param name="writer">Method which is invoked when the entry should be written asynchronously.</param>
        ValueTask WriteEntry(string id, Func<Stream, ValueTask> writer);

        /// <summary>
        /// Renames an entry identified by <paramref name="id"/> to the supplied
        /// new name supplied in <paramref name="newId"/>.
        /// </summary>
        /// <param name="id">The identity of the entry which will be renamed</param>
        /// <param name="newId">The new name of the entry</param>
        ValueTask RenameEntry(string id, string newId);

        /// <summary>
        /// Deletes an entry identified by <paramref name="id"/>
        /// </summary>
        /// <param name="id">The identity of the entry which will be deleted</param>
        ValueTask DeleteEntry(string id);

        /// <summary>
        /// Deletes a subsector and its all child subsectors and entries, identified by <paramref name="id"/>.
        /// </summary>
        /// <param name="id">The identity of the subsector which will be deleted</param>
        ValueTask DeleteSubsector(string id);

        /// <summary>
        /// Deletes all data stored within this container.
        /// </summary>
        ValueTask DeleteAll();

        /// <summary>
        /// Gets or creates a subsector of this container identified by <paramref name="id"/>
        /// </summary>
        /// <param name="id">The identity of the subsector</param>
        /// <returns></returns>
        IPersistentStorage Subsector(string id);

        /// <summary>
        /// Returns a scope block <see cref="IDiskPath" /> which resolves a path to an entry
        /// within the persistent storage. Whilst in the scope of the method-object,
        /// the value of <see cref="IDiskPath.GetPath"/> is guaranteed to remain correct.
        /// </summary>
        /// <param name="id">The identity of the entry requesting a disk path</param>
        /// <returns>A scope block with the entry path included</returns>
        IDiskPath GetDiskPath(string id, bool createDirectory);
    }
}
