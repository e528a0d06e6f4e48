using System.Text;
using Engine.Scripting2.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework;
using ElbeRix.Framework.Storage;

namespace ElbeRix.Flow.Engine.Values;

/// <summary>
/// Stored values start with a four-byte version number, followed by the value in the binary format.
/// </summary>
public static class ValueStore {
   public static async ValueTask<Value> ReadValue( string entryId, IPersistentStorage storage, ITreasurer treasurer ) {
#if NETFRAMEWORK
      using var stream = await storage.ReadEntry( entryId ); // .NET Framework's Stream has no DisposeAsync
#else
      await using var stream = await storage.ReadEntry( entryId );
#endif
      // This reader is not disposed, so the stream is closed only by the await using above.
      var reader = new BinaryReader( stream, Encoding.UTF8, leaveOpen: true );
      var version = reader.ReadUInt32();
      // Only version 1 can be read; any other number throws rather than being guessed at.
      if( version == CurrentVersion )
         return ReadVersionV1( reader, treasurer );

      throw new ProgrammerSanityException( $"Unsupported value storage version: {version}" );
   }

   private const uint CurrentVersion = 1;
   private static Value ReadVersionV1( BinaryReader reader, ITreasurer treasurer ) {
      // Disposing the value reader also disposes the reader it was given.
      using var valueReader = new ValueReader( treasurer, reader );
      return valueReader.Read();
   }

   public static ValueTask StoreValue( string key, Value value, IPersistentStorage storage, ITreasurer treasurer ) {
      return storage.WriteEntry( key, async fileStream => {
         // leaveOpen keeps the stream that the storage passed in open after this writer is done.
         var writer = new BinaryWriter( fileStream, Encoding.UTF8, leaveOpen: true );
         writer.Write( CurrentVersion );
         var valueWriter = new ValueWriter( treasurer, writer );
         await value.Accept( valueWriter );
      } );
   }
}
