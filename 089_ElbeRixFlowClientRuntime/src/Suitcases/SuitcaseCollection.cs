/*
 * Holds the client's suitcases and persists them as one packed entry. Save clears the entry and
 * writes the whole collection, one save at a time. Read rebuilds the collection and falls back to
 * an empty one when the entry is absent or unreadable. Update reconciles the list with the
 * server's records, saves, and then has the storage coordinator comb storage against the
 * identifiers still needed. Packing stores every shared record plus the instance of each suitcase
 * that has contents.
 */
using ElbeRix.Flow.Client.Runtime.Suitcases.Packed;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Runtime.Suitcases
{
	public class SuitcaseCollection : ICanBePacked, ITypeConvertable
	{
		private readonly SemaphoreSlim semaphore = new SemaphoreSlim( 1, 1 );
		private IReadOnlyList<Suitcase> suitcases;
		private readonly SuitcaseStorageCoordinator storageCoordinator;
		private readonly IPackingKit writerPackingKit;
		private readonly IPersistentStorageEntryWriter writer;

		public async Task Save()
		{
			// The wait is awaited, so an overlapping save does not block the thread the first one
			// resumes on.
			await semaphore.WaitAsync();

			// Release runs in finally, so a failed Clear or write does not block later saves.
			try
			{
				await writer.Clear();
				await writer.WritePackedEntry( writerPackingKit.CreatePackingContext(), this );
			}
			finally
			{
				semaphore.Release();
			}
		}

		public static async ValueTask<SuitcaseCollection> Read( IPersistentStorageEntryReader reader, RuntimeSession session, SuitcaseStorageCoordinator storageCoordinator, IPackingKit packingKit, IPersistentStorageEntryWriter writer )
		{
			if( !reader.Exists() )
				return new SuitcaseCollection( storageCoordinator, Enumerable.Empty<Suitcase>(), packingKit, writer );

			try
			{
				var packing = packingKit.CreatePackingContext();

				// The unpacking constructor peeks these three objects back out of the context, so
				// all three are pushed before reading.
				packing.Push( session );
				packing.Push( storageCoordinator );
				packing.Push( packingKit );

				return await reader.ReadPackedEntry<SuitcaseCollection>( packing );
			}
			catch
			{
				// There was probably an update, who cares just being safe.
				return new SuitcaseCollection( storageCoordinator, Enumerable.Empty<Suitcase>(), packingKit, writer );
			}
		}

		public SuitcaseCollection( SuitcaseStorageCoordinator storageCoordinator, IEnumerable<Suitcase> suitcases, IPackingKit writerPackingKit, IPersistentStorageEntryWriter writer )
		{
			this.storageCoordinator = storageCoordinator;
			this.writerPackingKit = writerPackingKit;
			this.suitcases = suitcases.ToList();
			this.writer = writer;
		}

		/// <summary>
		/// Example: holding {A, B} with shared {B, C} gives {A, B, C} after adding and {B, C} after
		/// removing. B and C then point at the new records, and B keeps its contents because its
		/// Suitcase object is reused.
		/// </summary>
		internal async ValueTask Update( IEnumerable<SharedSuitcase> sharedSuitcases, IEnumerable<Guid> suitcasesInUse )
		{
			sharedSuitcases = sharedSuitcases.ToArray();

			var newList = new List<Suitcase>( suitcases );

			// Each candidate is checked against newList as it grows, so an identifier repeated in
			// sharedSuitcases is added once.
			foreach( var toAdd in sharedSuitcases.Where( s => newList.All( s2 => s2.SharedSuitcase.Identifier != s.Identifier ) ) )
				newList.Add( new Suitcase( toAdd, storageCoordinator, this ) );

			// ToArray snapshots the matches first, because newList cannot change while it is being
			// enumerated.
			foreach( var toRemove in newList.Where( s => sharedSuitcases.All( s2 => s2.Identifier != s.SharedSuitcase.Identifier ) ).ToArray() )
				newList.Remove( toRemove );

			foreach( var item in newList )
				item.SharedSuitcase = sharedSuitcases.First( s => s.Identifier == item.SharedSuitcase.Identifier );

			suitcases = newList;

			await Save();
			{
				// Identifiers in use are kept in the combed set even when they are no longer
				// listed.
				var combed = this.Suitcases.Select( s => s.Identifier ).Concat( suitcasesInUse );
				await storageCoordinator.Comb( combed );
			}
		}

		public IEnumerable<Suitcase> Suitcases => suitcases;

		#region Ser/Des

		public PackingContainer Pack( PackingContext packingContext )
		{
			return new PackedSuitcaseCollection()
			{
				Suitcases = suitcases.Select( s => s.SharedSuitcase ).ToList(),
				Instances = suitcases.Where( s => s.HasContents ).Select( s => s.ContentsOrNull.SharedSuitcaseInstance ).ToList()
			};
		}
		public SuitcaseCollection( PackedSuitcaseCollection packed, PackingContext context ) : this( packed.Suitcases.Thing, packed.Instances.Thing, context ) { }

		public SuitcaseCollection( List<SharedSuitcase> suitCasesThing, List<SharedSuitcaseInstance> instancesThing, PackingContext context )
		{
			storageCoordinator = context.Peek<SuitcaseStorageCoordinator>();
			writerPackingKit = context.Peek<IPackingKit>();
			// A collection read back this way writes through the session's suitcases writer, not
			// through the writer passed to Read.
			writer = context.Peek<RuntimeSession>().StorageManager.SuitcasesWriter();

			suitcases = suitCasesThing.Select( s => new Suitcase( s, storageCoordinator, this ) ).ToList();

			foreach( var instance in instancesThing )
			{
				// An instance whose suitcase identifier is not in the list makes First throw.
				// Inside Read, that lands in the catch and yields an empty collection.
				var suitcase = suitcases.First( s => s.Identifier == instance.SuitcaseIdentifier );
				var contents = new SuitcaseContents( suitcase.SharedSuitcase, instance, storageCoordinator.GetSuitcaseStorage( suitcase.Identifier ), context.Peek<IPackingKit>() );

				suitcase.SetContentsWithoutBecomingDirty( contents );
			}
		}

		#endregion
	}
}
