/*
 * Extension methods that move entries of IPersistentStorage through packing and UTF-8 text, bind
 * readers and writers to a single entry id, and list or prune subsectors. Packed entries pass
 * through a PackingContext or IPackingKit over the entry's stream, while the string helpers block
 * the caller until the storage task finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Framework.Storage
{
	public static class PersistentStorageExtensions
	{
		public static ValueTask WritePackedEntry(this IPersistentStorage storage, string id, PackingContext context, ICanBePacked packable)
		{
            // PackAndWrite runs synchronously inside the callback, so the callback hands back an
            // already completed task.
            return storage.WriteEntry(id, stream => { context.PackAndWrite(packable, stream); return ValueTask.CompletedTask; });
        }

        public static async ValueTask<T> ReadPackedEntry<T>(this IPersistentStorage storage, string id, IPackingKit kit) where T : class, ICanBePacked
		{
			using (var stream = await storage.ReadEntry(id))
			{
				return kit.ReadAndUnpack<T>(stream, Encoding.UTF8);
			}
		}

		/// <summary>
		/// Reads a whole entry as UTF-8 text, waiting for the storage.
		/// </summary>
		public static string ReadEntryAsString(this IPersistentStorage storage, string id)
		{
			// Blocks the calling thread until the read finishes; GetResult rethrows the storage's
			// exception directly rather than wrapping it.
			using (var stream = storage.ReadEntry(id).AsTask().GetAwaiter().GetResult())
			using (var reader = new System.IO.StreamReader(stream, Encoding.UTF8))
			{
				return reader.ReadToEnd();
			}
		}

		/// <summary>
		/// Writes the text as UTF-8, waiting for the storage.
		/// </summary>
		public static void WriteEntryAsString(this IPersistentStorage storage, string id, string text)
		{
			storage.WriteEntry(id, async stream =>
			{
				// The whole text is encoded into one array and written in a single call.
				var bytes = Encoding.UTF8.GetBytes(text);
				await stream.WriteAsync(bytes, 0, bytes.Length);
			}).AsTask().GetAwaiter().GetResult();
		}

		/// <summary>
		/// A reader bound to one entry of the storage; the entry need not exist yet.
		/// </summary>
		public static IPersistentStorageEntryReader ReaderForEntry(this IPersistentStorage storage, string id)
		{
			return new PersistentStorageEntryReader(storage, id);
		}

		/// <summary>
		/// A writer bound to one entry of the storage; the entry need not exist yet.
		/// </summary>
		public static IPersistentStorageEntryWriter WriterForEntry(this IPersistentStorage storage, string id)
		{
			return new PersistentStorageEntryWriter(storage, id);
		}

		public static async ValueTask<T> ReadPackedEntry<T>(this IPersistentStorageEntryReader reader, PackingContext context) where T : class, ICanBePacked
		{
			using (var stream = await reader.Read())
			using (var textReader = new System.IO.StreamReader(stream, Encoding.UTF8))
			{
				// Unlike the storage overload, this one hands the context a UTF-8 text reader
				// instead of the raw stream.
				return context.ReadAndUnpack<T>(textReader);
			}
		}

		public static ValueTask WritePackedEntry(this IPersistentStorageEntryWriter writer, PackingContext context, ICanBePacked packable)
		{
			return writer.Write(stream => { context.PackAndWrite(packable, stream); return ValueTask.CompletedTask; });
		}

		public static IEnumerable<IPersistentStorage> Subsectors(this IPersistentStorage storage)
		{
			// Lazy: each subsector is fetched only when the sequence is enumerated, and fetched
			// again on every enumeration.
			return storage.SubsectorsIds.Select(i => storage.Subsector(i));
		}

		public static async ValueTask CombSubsectors(this IPersistentStorage storage, Func<string, bool> keeperFunc)
		{
			// Ids are copied first so that deletions don't happen while the id sequence is still
			// being enumerated.
			var subsectors = storage.SubsectorsIds.ToArray();
			
			foreach (var id in subsectors)
			{
				// A false result from keeperFunc deletes that subsector; deletions run one after
				// another, each awaited before the next id is checked.
				if (!keeperFunc(id))
					await storage.DeleteSubsector(id);
			}
		}
	}
}
