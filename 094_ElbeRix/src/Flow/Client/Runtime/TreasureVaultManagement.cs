/*
 * Holds client-side stores. VaultFactory caches one LocalVault per Guid so repeated requests share
 * an instance. WorkflowStorage saves workflow text as UTF-8 under the short form of its version
 * Guid. Forgetting a vault only drops it from the cache and leaves its stored data untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using System.IO;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Runtime
{
	internal class VaultFactory
	{
		private readonly ISerializer serializer;
		private readonly Dictionary<Guid, LocalVault> existing = new Dictionary<Guid, LocalVault>();

		public VaultFactory(ISerializer serializer)
		{
			this.serializer = serializer;
		}

		public void ForgetAllExcept(IEnumerable<Guid> except)
		{
			// The keys are copied to an array first, because Forget removes from the dictionary
			// inside the loop and would otherwise break the enumeration.
			foreach (var vaultId in existing.Keys.ToArray())
				if (!except.Contains(vaultId))
					this.Forget(vaultId);
		}

		public void Forget(Guid identity)
		{
			if (existing.ContainsKey(identity))
				existing.Remove(identity);
		}

		public LocalVault MakeOrGet(Guid identity, Func<Guid, IPersistentStorage> storageFunc)
		{
			// storageFunc is invoked only on a cache miss. On a hit, the earlier vault and its
			// storage are returned.
			if (existing.ContainsKey(identity))
				return existing[identity];
			else
				return (existing[identity] = new LocalVault(storageFunc.Invoke(identity), this.serializer));
		}
	}

	internal class WorkflowStorage
	{
		private IPersistentStorage storage;

		public WorkflowStorage(IPersistentStorage storage)
		{
			this.storage = storage;
		}

		public bool ContainsWorkflow(Guid version)
		{
			return storage.ContainsEntry(version.ToShortGuid());
		}

		public void AddWorkflow(Guid version, string data)
		{
			storage.WriteEntry(version.ToShortGuid(), stream =>
			{
				// Encoding.UTF8 writes a byte order mark, which the UTF-8 StreamReader in
				// GetWorkflow detects and strips. Disposing the writer also closes the stream it
				// wraps.
				using (var writer = new StreamWriter(stream, Encoding.UTF8))
				{
					writer.Write(data);
					writer.Flush();
				}
			});
		}

		public string GetWorkflow(Guid version)
		{
			// A missing version throws rather than returning null or an empty string.
			if (!this.ContainsWorkflow(version))
				throw new ProgrammerSanityException("The workflow version does not exist.");
			using (var stream = storage.ReadEntry(version.ToShortGuid()))
			using (var reader = new StreamReader(stream, Encoding.UTF8))
				return reader.ReadToEnd();
		}
	}
}
