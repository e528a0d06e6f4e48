/*
 * Rebuilds script runtime values from a JSON token stream in which each value is an object whose
 * type field names a trinket type, in short or namespace-qualified form. The public methods first
 * consume an expected property name and then delegate to ReadValue, ReadRecordValue or
 * ReadValueBody. ReadValueBody looks the type up in Kinds and dispatches on it, recursing for
 * records and sequences and handing tables to LegacyTableJsonReader together with this instance.
 * Calls must follow the property order on the wire, since every read advances the one shared token
 * reader. The only mutable state is a capacity hint carried from one record to the next.
 */
using System.Collections.Frozen;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Client.Glossary;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using Value = Engine.Scripting2.Runtime.Value;
using ValueFactory = Engine.Scripting2.Runtime.ValueFactory;

namespace ElbeRix.Flow.Engine.Values;

/// <summary>
/// Reads values stored in the value trinket JSON format.
/// </summary>
public sealed class ValueTrinketJsonReader {
   /// <summary>
   /// The JSON reader and its token reader are kept side by side: tokens handle structural steps,
   /// while the JSON reader reads the type field, the version tag and string properties.
   /// </summary>
   public ValueTrinketJsonReader( IJsonReader reader, PackingContext context ) {
      _reader = reader;
      _tokens = reader.Tokens;
      _context = context;
   }

   public ValueTask<Value> Read( string name ) {
      _tokens.ReadPropertyName( name );
      return ReadValue();
   }

   /// A nested value, encoded as an object; a JSON null reads as a null value.
   public async ValueTask<Value> ReadValue() {
      if( !_tokens.ReadStartObjectOrNull() )
         return ValueFactory.Instance.Null();

      var value = await ReadValueBody();
      _tokens.ReadEndObject();
      return value;
   }

   /// <summary>
   /// Reads an object of named values, and the dictionary returned here is never null. A duplicate
   /// key makes Add throw, and an empty key throws through RequireKey.
   /// </summary>
   public async ValueTask<Dictionary<string, Value>?> ReadValueDictionary( string name ) {
      _tokens.ReadPropertyName( name );
      _tokens.ReadStartObject();
      var values = new Dictionary<string, Value>();
      while( true ) {
         var key  = _tokens.ReadPropertyNameOrEndObject();
         if( key is null )
            break;
         values.Add( RequireKey( key ), await ReadValue() );
      }
      return values;
   }

   /// <summary>
   /// A JSON null yields null; otherwise the dictionary sits inside a wrapper object under the
   /// trinkets property, and the wrapper's end must follow it.
   /// </summary>
   public async ValueTask<Dictionary<string, Value>?> ReadLegacyValueDictionary( string name ) {
      _tokens.ReadPropertyName( name );
      if( !_tokens.ReadStartObjectOrNull() )
         return null;
      var trinkets = (await ReadValueDictionary( "trinkets" ))!;
      _tokens.ReadEndObject();
      return trinkets;
   }

   public ValueTask<Value> ReadRecord( string name ) {
      _tokens.ReadPropertyName( name );
      return ReadRecordValue();
   }

   /// <summary>
   /// A null array gives null and an empty array an empty list; each element is an object holding a
   /// record body directly, with no type field.
   /// </summary>
   public async ValueTask<IReadOnlyList<Value>?> ReadRecords( string name ) {
      _tokens.ReadPropertyName( name );
      if( !_tokens.ReadStartArrayOrNull() )
         return null;

      var records = new List<Value>();
      while( _tokens.ReadStartObjectOrEndArray() ) {
         records.Add( await ReadRecordBody() );
         _tokens.ReadEndObject();
      }
      return records;
   }

   public async ValueTask<Dictionary<string, Value>?> ReadRecordDictionary( string name ) {
      _tokens.ReadPropertyName( name );
      _tokens.ReadStartObject();
      var records = new Dictionary<string, Value>();
      while( true ) {
         var key = _tokens.ReadPropertyNameOrEndObject();
         if( key is null )
            break;
         // A null entry becomes an empty record, so every key maps to a record value.
         records.Add( RequireKey( key ), await ReadRecordValue() ?? EmptyRecord() );
      }
      return records;
   }

   public async ValueTask<Value?> ReadTable( string name ) {
      _tokens.ReadPropertyName( name );
      if( !_tokens.ReadStartObjectOrNull() )
         return null;

      // The table reader gets this instance and the packing context; only the wrapper's end object
      // is consumed here.
      var table = await new LegacyTableJsonReader( _reader, _context, this ).ReadTableBody();
      _tokens.ReadEndObject();
      return table;
   }

   internal ValueTask<Value> ReadValueBody() {
      // An empty or missing type field throws before the lookup, and a name not in Kinds throws
      // NotSupportedException.
      var typeName = _reader.ReadTypeField();
      if( string.IsNullOrEmpty( typeName ) )
         throw new InvalidOperationException( "Type field is missing in JSON, expected to never be null or empty." );

      if( !Kinds.TryGetValue( typeName, out var kind ) )
         throw new NotSupportedException( $"A value cannot be read from the stored type: {typeName}" );

      // Scalars complete synchronously. Text uses the v property, while numbers, booleans and
      // dates use value; numbers and dates parse with the invariant culture, so "1.5" reads as one
      // and a half in any locale. A boolean is true only when the string is exactly "1", so "true"
      // or "0" read as false.
      return kind switch {
         TrinketKind.Null   => ValueTask.FromResult( ValueFactory.Instance.Null() ),
         TrinketKind.Text   => ValueTask.FromResult( ValueFactory.Instance.Text( _reader.ReadStringProperty( "v" ) ) ),
         TrinketKind.Number => ValueTask.FromResult( ValueFactory.Instance.Number( decimal.Parse( _reader.ReadStringProperty( "value" ), CultureInfo.InvariantCulture ) ) ),
         TrinketKind.Boolean => ValueTask.FromResult( ValueFactory.Instance.Boolean( _reader.ReadStringProperty( "value" ) == "1" ) ),
         TrinketKind.DateTime => ValueTask.FromResult( ValueFactory.Instance.DateTime( DateTimeOffset.Parse( _reader.ReadStringProperty( "value" ), CultureInfo.InvariantCulture ) ) ),
         TrinketKind.Record => ReadRecordBody(),
         TrinketKind.Sequence => ReadSequenceBody(),
         TrinketKind.Binary => ValueTask.FromResult( ReadBinaryBody() ),
         TrinketKind.Table  => new LegacyTableJsonReader( _reader, _context, this ).ReadTableBody(),
         _ => throw new NotSupportedException( $"A value cannot be read from the stored type: {typeName}" )
      };
   }

   private async ValueTask<Value> ReadRecordBody() {
      _tokens.ReadPropertyName( "trinkets" );
      _tokens.ReadStartObject();
      // The dictionary is pre-sized to the member count of the last record this instance read; for
      // example, after a record of 5 members the next one starts with capacity 5. This changes
      // allocation only, never content.
      var members = new Dictionary<string, Value>( _recordSize );
      while( true ) {
         var key = _tokens.ReadPropertyNameOrEndObject();
         if( key is null )
            break;
         members.Add( RequireKey( key ), await ReadValue() );
      }
      _recordSize = members.Count;
      return ValueFactory.Instance.Record( members );
   }

   private async ValueTask<Value?> ReadRecordValue() {
      if( !_tokens.ReadStartObjectOrNull() )
         return null;

      var value = await ReadRecordBody();
      _tokens.ReadEndObject();
      return value;
   }

   /// <summary>
   /// Only version tags 1 and 2 are accepted, and the exception reports 2 as the supported version.
   /// Each element is an object holding a value body directly, so elements go through ReadValueBody
   /// rather than ReadValue, and an element cannot be a JSON null.
   /// </summary>
   private async ValueTask<Value> ReadSequenceBody() {
      var version = _reader.ReadVersionTag();
      if( version is < 1 or > SequenceElementTypeVersion )
         throw new UnsupportedContractVersionException( 2, version );

      _tokens.ReadPropertyName( "e" );
      if( !_tokens.ReadStartArrayOrNull() )
         throw new FormatException( "A stored sequence is missing its elements." );

      var elements = new List<Value>();
      while( _tokens.ReadStartObjectOrEndArray() ) {
         elements.Add( await ReadValueBody() );
         _tokens.ReadEndObject();
      }
      // The t property follows the closed elements array, so it must be consumed only after the
      // loop ends; its content is discarded.
      ReadSequenceElementType( version );
      return ValueFactory.Instance.Sequence( elements );
   }

   private void ReadSequenceElementType( int version ) {
      // Older sequences did not retain the expected element type on the wire.
      if( version == SequenceElementTypeVersion )
         _reader.ReadStringProperty( "t" );
   }

   /// <summary>
   /// The treasure reference must name either the short or the full Treasure type. The identity is
   /// parsed as a GUID and formatted again, so any form Guid.Parse accepts, such as braces or upper
   /// case, becomes the lowercase hyphenated form, and a non-GUID identity throws FormatException.
   /// The size passed is 0, and the treasurer comes from the packing context.
   /// </summary>
   private Value ReadBinaryBody() {
      _tokens.ReadPropertyName( "treasure" );
      _tokens.ReadStartObject();
      var trinket = _reader.ReadTypeField();
      if( trinket != TreasureTypeName && trinket != typeof( Treasure ).FullName )
         throw new NotSupportedException( $"A binary value must reference a treasure, but found: {trinket}" );

      var identity = _reader.ReadStringProperty( "identity" );
      _tokens.ReadEndObject();
      return ValueFactory.Instance.Binary( new StorageToTreasureAdapter( _context.Peek<ITreasurer>() ), new global::Engine.Scripting2.Runtime.StorageEntryId( Guid.Parse( identity ).ToString() ), 0 );
   }

   private static Value EmptyRecord() => ValueFactory.Instance.Record( new Dictionary<string, Value>() );
   /// <summary>
   /// Null keys end the calling loops before this check, so only the empty string needs testing
   /// here.
   /// </summary>
   private static string RequireKey( string key ) => key.Length == 0
      ? throw new InvalidOperationException( "Key field is missing in JSON, expected to never be null or empty." )
      : key;

   /// <summary>
   /// Each kind is registered under both its short and its namespace-qualified name, with ordinal,
   /// case-sensitive matching; registering the same name twice would make Add throw.
   /// </summary>
   private static FrozenDictionary<string, TrinketKind> CreateKinds() {
      var kinds = new Dictionary<string, TrinketKind>( StringComparer.Ordinal );
      void Register( string typeName, string fullTypeName, TrinketKind kind ) {
         kinds.Add( fullTypeName, kind );
         kinds.Add( typeName, kind );
      }

      Register( "NullTrinket", "ElbeRix.Flow.Engine.Runtime.Data.NullTrinket", TrinketKind.Null );
      Register( "StringTrinket", "ElbeRix.Flow.Engine.Runtime.Data.StringTrinket", TrinketKind.Text );
      Register( "NumericTrinket", "ElbeRix.Flow.Engine.Runtime.Data.NumericTrinket", TrinketKind.Number );
      Register( "BooleanTrinket", "ElbeRix.Flow.Engine.Runtime.Data.BooleanTrinket", TrinketKind.Boolean );
      Register( "DateTimeTrinket", "ElbeRix.Flow.Engine.Runtime.Data.DateTimeTrinket", TrinketKind.DateTime );
      Register( "RecordTrinket", "ElbeRix.Flow.Engine.Runtime.Data.RecordTrinket", TrinketKind.Record );
      Register( "SequenceTrinket", "ElbeRix.Flow.Engine.Runtime.Data.SequenceTrinket", TrinketKind.Sequence );
      Register( "BinaryStreamTrinket", "ElbeRix.Flow.Engine.Runtime.Data.BinaryStreamTrinket", TrinketKind.Binary );
      Register( "TableTrinket", "ElbeRix.Flow.Engine.Runtime.Data.TableTrinket", TrinketKind.Table );
      return kinds.ToFrozenDictionary( StringComparer.Ordinal );
   }

   private static readonly FrozenDictionary<string, TrinketKind> Kinds = CreateKinds();

   private const int SequenceElementTypeVersion = 2;
   private const string TreasureTypeName = "Treasure";

   readonly IJsonReader _reader;
   readonly IJsonTokenReader _tokens;
   readonly PackingContext _context;
   int _recordSize;

   private enum TrinketKind {
      Null,
      Text,
      Number,
      Boolean,
      DateTime,
      Record,
      Sequence,
      Binary,
      Table
   }
}
