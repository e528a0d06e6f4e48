/*
 * Keeps treasure data as entries in a persistent store, keyed by the short form of each Guid, and
 * tracks which ids also exist on the server in a list saved under its own entry. Create loads that
 * list before returning the vault, so every member that reads or adds to it finds it set. Each
 * call that marks an id as remote saves the whole list again straight away. Comb deletes every
 * entry except the listed keepers and the list entry itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Runtime
{
    public class LocalVault
    {
        private const string REMOTE_TREASURES_FILE_NAME = "RemoteTreasures";

        private readonly ISerializer serializer;
        private List<Guid> remoteTreasures;

        /// <summary>
        /// Private so that Create is the only way in; a vault built without ReadRemoteTreasureList
        /// would have a null list.
        /// </summary>
        private LocalVault(IPersistentStorage storage, ISerializer serializer)
        {
            Arg.ThrowIfNull(storage, "storage");
            Arg.ThrowIfNull(serializer, "serializer");

            Storage = storage;
            this.serializer = serializer;
        }

        public static async ValueTask<LocalVault> Create(IPersistentStorage storage, ISerializer serializer)
        {
            var vault = new LocalVault(storage, serializer);

            await vault.ReadRemoteTreasureList();

            return vault;
        }

        private IPersistentStorage Storage { get; set; }

        public bool TreasureExists(Guid id)
        {
            return Storage.ContainsEntry(id.ToShortGuid());
        }

		/// <summary>
        ///  Determines if the underlying vault is capable of providing disk paths.
		/// </summary>
		public bool CanGetDiskPaths
		{
            get
			{
                return Storage.CanGetDiskPaths;
			}
		}

		public IDiskPath GetDiskPath(Guid id, bool createDirectory)
		{
			return Storage.GetDiskPath(id.ToShortGuid(), createDirectory);
		}

        public async ValueTask<Stream> ReadTreasureData(Guid id)
        {
            var result = await Storage.ReadEntry(id.ToShortGuid());

            if (result == null)
                throw new ProgrammerSanityException("Cannot find the file.");

            return result;
        }

        /// <summary>
        /// The data entry is written first, and only when that write completes and existsOnServer
        /// is true is the id added and the list saved.
        /// </summary>
        public async ValueTask WriteTreasureData(Guid id, Func<Stream, ValueTask> writer, bool existsOnServer)
        {
            await Storage.WriteEntry(id.ToShortGuid(), writer);
            if (existsOnServer)
            {
                // Add does not check for duplicates, so an id marked twice appears twice in the
                // saved list, and ExistsRemotely still answers true.
                remoteTreasures.Add(id);
                await SaveRemoteTreasureList();
            }
        }

        public bool ExistsRemotely(Guid id)
        {
            return remoteTreasures.Contains(id);
        }

		public ValueTask SetExistsRemotely(Guid id)
		{
			remoteTreasures.Add(id);
			return SaveRemoteTreasureList();
		}

        /// <summary>
        /// Keeps the given treasures and removes every other stored file; the list of remote ids
        /// stays.
        /// </summary>
        public async ValueTask Comb(IEnumerable<Treasure> keepers)
        {
            // Each keeper must have an Identity value; the ids are converted to short form to
            // match the entry names.
            var keeperIds = keepers.Select(t => t.Identity.Value.ToShortGuid()).ToArray();

            // The entries are copied to an array first so that deleting does not change the
            // sequence being looped over.
            foreach (var entry in Storage.Entries.ToArray())
            {
                if (entry != REMOTE_TREASURES_FILE_NAME && !keeperIds.Contains(entry))
                    await Storage.DeleteEntry(entry);
            }
        }

        private ValueTask SaveRemoteTreasureList()
		{
			return Storage.WriteEntry(REMOTE_TREASURES_FILE_NAME, 
				stream => { serializer.Serialize(remoteTreasures, stream); return ValueTask.CompletedTask; });
		}

        private async ValueTask ReadRemoteTreasureList()
        {
            if (Storage.ContainsEntry(REMOTE_TREASURES_FILE_NAME))
			{
				using (var stream = await Storage.ReadEntry(REMOTE_TREASURES_FILE_NAME))
					remoteTreasures = serializer.Deserialize<List<Guid>>(stream);
            }
			else
			{
				remoteTreasures = new List<Guid>();
			}
        }
        
        /// <summary>
        /// Deletes by file path directly, not through Storage, and leaves the remote id list
        /// unchanged.
        /// </summary>
        public void DeleteTreasureData(string path)
        {
            File.Delete(path);
        }
    }
}
