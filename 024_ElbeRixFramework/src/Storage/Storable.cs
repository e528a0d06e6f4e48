using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using ElbeRix.Coding;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Framework.Storage
{
	[Mutable]
	public class Storable<T> where T : class
	{
		/// <summary>
		/// Guid.Empty means not yet stored by this instance.
		/// </summary>
		private Guid storageIdentifier = Guid.Empty;

		public Storable(T thing)
		{
			if (thing == null)
				throw new ArgumentNullException(nameof(thing));
			Thing = thing;
		}

		public T Thing { get; private set; }

		public static implicit operator Storable<T>(T thing)
		{
			// Lets a null T convert to a null Storable instead of throwing in the constructor.
			return thing == null ? null : new Storable<T>(thing);
		}

		public static async ValueTask<Storable<T>> Get<TContext>(Guid identifier, IPersistentStorage storage, PackingContext packingContext, TContext context)
		{
			try
			{
				// Pushed before reading so the unpacking sees this context; the finally pops it
				// even when the entry is missing or malformed.
				packingContext.Push(context);
			
				using (var fileStream = await storage.ReadEntry(identifier.ToShortGuid()))
				using (var streamReader = new StreamReader(fileStream, Encoding.UTF8))
				{
					var unpacked = (T)await packingContext.Writer.ReadManual(streamReader, packingContext);
					return new Storable<T>(unpacked);
				}
			}
			finally
			{
				packingContext.Pop<TContext>();
			}
		}

		/// <summary>
		/// Every call writes a new entry under a fresh id and returns it; masterKey is not read
		/// here.
		/// </summary>
		public async ValueTask<Guid> Store(Guid masterKey, IPersistentStorage storage, PackingContext packingContext)
		{
			// Calling this indicates a potential modifiation of the respective object, so we will remove the now outdated storage item
			if (storageIdentifier != Guid.Empty)
			{
				// The old entry is deleted before the new one is written, so if writing fails, no
				// entry remains for this object.
				await storage.DeleteEntry(storageIdentifier.ToShortGuid());
			}

			var guid = Guid.NewGuid();
			// Thing must implement ITypeConvertable, or this cast throws InvalidCastException.
			await storage.WriteEntry(guid.ToShortGuid(), async fileStream =>
			{
				using (var streamWriter = new StreamWriter(fileStream, Encoding.UTF8))
				{
					await packingContext.Writer.WriteManual((ITypeConvertable)Thing, streamWriter, packingContext);
				}
			});

			// Set only after a successful write, so a failed write leaves storageIdentifier
			// pointing at the deleted entry.
			storageIdentifier = guid;

			return storageIdentifier;
		}

		/// <summary>
		/// Deletes the entry this instance stored, if any; an instance that was read or never
		/// stored has nothing to remove.
		/// </summary>
		public async ValueTask RemoveIfPossible(IPersistentStorage storage)
		{
			if (storageIdentifier == Guid.Empty)
				return;

			await storage.DeleteEntry(storageIdentifier.ToShortGuid());
			storageIdentifier = Guid.Empty;
		}

		public async ValueTask<Guid> StoreIfNeeded(Guid masterKey, IPersistentStorage storage, PackingContext packingContext)
		{
			// Once stored, returns the existing id without repacking, so later changes to Thing
			// are not saved.
			if (storageIdentifier != Guid.Empty)
				return storageIdentifier;

			return await Store(masterKey, storage, packingContext);
		}
	}
}
