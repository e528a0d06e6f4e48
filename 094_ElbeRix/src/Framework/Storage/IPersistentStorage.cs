/*
 * Id-keyed store of stream entries that can hold nested child stores, called subsectors, each
 * itself an IPersistentStorage.
 */
using System.Collections.Generic;
using System.IO;

namespace ElbeRix.Framework.Storage {
	public interface IPersistentStorage {
		IEnumerable<string> Entries { get; }

		IEnumerable<string> SubsectorsIds { get; }

		/// <summary>
		/// Reports whether GetDiskPath can be used on this store.
		/// </summary>
		bool CanGetDiskPaths { get; }

		bool ContainsEntry(string id);
		Stream ReadEntry(string id);
		void WriteEntry(string id, System.Action<Stream> writer);
		void RenameEntry(string id, string newId);
		void DeleteEntry(string id);
		void DeleteEntryFile(string path);
		void DeleteSubsector(string id);

		void DeleteAll();
		IPersistentStorage Subsector(string id);
		string GetDiskPath(string id, bool createDirectory);
	}
}
