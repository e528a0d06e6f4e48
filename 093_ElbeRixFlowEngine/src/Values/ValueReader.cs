/*
 * Decodes values from a binary stream in which each value is a one-byte type tag followed by its
 * payload, turning them into script runtime values. Read takes the tag and GetValue dispatches on
 * it; records and sequences call GetValue again for each member, so nesting is read depth-first
 * until an end tag. Binary values carry only a storage identity and a size, and are bound to the
 * treasurer through an adapter rather than read inline.
 */
using System.Text;
using Engine.Scripting2.Parsing;
using Engine.Scripting2.Runtime;
using Engine.Scripting2.Typing;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Framework;
using ValueFactory = Engine.Scripting2.Runtime.ValueFactory;

namespace ElbeRix.Flow.Engine.Values;

public sealed class ValueReader : IDisposable {
   /// <summary>
   /// The BinaryReader is created with leaveOpen, so disposing this reader leaves the caller's
   /// stream open; strings are decoded as UTF-8.
   /// </summary>
   public ValueReader( ITreasurer treasurer, Stream stream ) {
      _treasurer = treasurer;
      _reader = new BinaryReader( stream, Encoding.UTF8, leaveOpen: true );
   }

   /// <summary>
   /// Takes ownership of the given reader, because Dispose disposes it.
   /// </summary>
   public ValueReader( ITreasurer treasurer, BinaryReader reader ) {
      _treasurer = treasurer;
      _reader = reader;
   }

   private string ReadName() => _reader.ReadString();

   private Value GetValue( ValueDataType dataType ) {
      Value value = dataType switch {
         ValueDataType.Text => ReadText(),
         ValueDataType.Number => ReadNumber(),
         ValueDataType.Boolean => ReadBoolean(),
         ValueDataType.DateTime => ReadDateTime(),
         ValueDataType.Record => ReadRecord(),
         ValueDataType.Sequence => ReadSequence(),
         ValueDataType.Binary => ReadBinary(),
         ValueDataType.Null => ValueFactory.Instance.Null(),
         _ => throw new ProgrammerSanityException( $"missing branch of reading value: {dataType}" )
      };
      return value;
   }

   private Value ReadBinary() {
      var identity = _reader.ReadString();
      var size = _reader.ReadInt32();
      return ValueFactory.Instance.Binary( new StorageToTreasureAdapter( _treasurer ), new StorageEntryId( identity ), size );
   }

   /// <summary>
   /// The tag is one byte cast to the enum; a byte with no branch in GetValue, including an end tag
   /// met at top level, makes GetValue throw.
   /// </summary>
   private ValueDataType ReadValueType() => (ValueDataType)_reader.ReadByte();

   private Value ReadText() => ValueFactory.Instance.Text( _reader.ReadString() );

   private Value ReadNumber() => ValueFactory.Instance.Number( _reader.ReadDecimal() );

   private Value ReadBoolean() => ValueFactory.Instance.Boolean( _reader.ReadBoolean() );

   /// <summary>
   /// Both fields are Int64 tick counts. DateTimeOffset throws if the offset is not a whole number
   /// of minutes or lies outside ±14 hours; for example an offset of 36000000000 ticks is exactly
   /// one hour and reads fine.
   /// </summary>
   private Value ReadDateTime() {
      var ticks = _reader.ReadInt64();
      var offsetTicks = _reader.ReadInt64();
      return ValueFactory.Instance.DateTime( new DateTimeOffset( ticks, TimeSpan.FromTicks( offsetTicks ) ) );
   }

   public Value Read() {
      var valueType = ReadValueType();
      return GetValue( valueType );
   }

   private Value ReadRecord() {
      var store = new Dictionary<string, Value>();
      // Each member begins with a marker byte that is only compared with RecordEnd, then a name
      // string, its own type tag and its payload; a repeated name overwrites the earlier value
      // because the indexer is used rather than Add.
      while( true ) {
         var type = ReadValueType();
         if( type == ValueDataType.RecordEnd )
            break;

         var key = ReadName();
         var valueType = ReadValueType();
         var value = GetValue( valueType );
         store[key] = value;
      }
      return ValueFactory.Instance.Record( store );
   }

   private Value ReadSequence() {
      var typeName = _reader.ReadString();
      var key = ExpressionParser.Instance.ParseType( typeName );
      // A written type name that fails to type-check throws before any element is read.
      var checkResult = TypeChecker.Check( key, null );
      if( checkResult.Type == null )
         throw new InvalidOperationException( "Failed converting sequence type, invalid written type" );

      var values = new List<Value>();
      // Elements are tag-plus-payload pairs up to the SequenceEnd tag, so an immediate SequenceEnd
      // gives an empty sequence.
      while( true ) {
         var valueType = ReadValueType();
         if( valueType == ValueDataType.SequenceEnd )
            break;

         var value = GetValue( valueType );
         values.Add( value );
      }

      return ValueFactory.Instance.Sequence( values );
   }

   public void Dispose() {
      _reader.Dispose();
   }

   readonly ITreasurer _treasurer;
   readonly BinaryReader _reader;
}
