/*
 * Converts between an ITrinketSpace and JSON. When writing, each named trinket becomes a property:
 * records become objects, tables become arrays of row objects, binary streams become prefixed
 * identity strings, and simple values are written natively. Reading walks the tokens with
 * ReadTrinket, ReadRecordTrinket and ReadTableTrinket, which call each other recursively. The
 * expected type contents, when given, pass down to each nested member to fix table columns and
 * normalize records. The treasurer is needed only to rebuild binary streams from their prefixed
 * identities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Json.JsonWrappers;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine
{
    public class JsonTrinketEngineConverter : IJsonTrinketConverter
    {
        /// <summary>
        /// Marks a string value as a reference to stored binary content; on read, the text after
        /// the prefix is parsed as a GUID.
        /// </summary>
        const string TREASURE_ID_PREFIX = "$binary:";

        readonly ITableTrinketFactory tableFactory;
        readonly ITreasurer treasurerOrNull;
        /// <summary>
        /// Root schema for reading; null means columns come from the data and no normalization is
        /// done.
        /// </summary>
        readonly IComplexContents expectedTypeContentsOrNull;

        public JsonTrinketEngineConverter(ITreasurer treasurer, IComplexContents expectedContents)
        {
            // Every table created while reading is built by this factory, so its rows are held in
            // memory.
            tableFactory = TableTrinketFactory.StoreInMemoryFactory();
            treasurerOrNull = treasurer;
            expectedTypeContentsOrNull = expectedContents;
        }

        public JsonTrinketEngineConverter(ITreasurer treasurer)
            : this(treasurer, null)
        {
        }

        public JsonTrinketEngineConverter()
            : this(null, null)
        {
        }

        public bool CanConvert(Type objectType)
        {
            // True when objectType implements ITrinketSpace.
            return objectType.GetTypeInfo().ImplementedInterfaces.Any(i => i == typeof(Engine.Runtime.ITrinketSpace));
        }

        public void WriteJson(JsonWriterWrapper writer, object value)
        {
            // Values that are not ITrinketSpace write nothing at all, not even an empty object.
            if (value is Engine.Runtime.ITrinketSpace)
            {
                writer.WriteStartObject();

                var tmap = value as Engine.Runtime.ITrinketSpace;

                foreach (var namedTrinket in tmap.ToNamedTrinkets())
                {
                    writer.WritePropertyName(namedTrinket.Name);
                    this.WriteTrinket(writer, namedTrinket.Trinket);
                }

                writer.WriteEndObject();
            }
        }

        public object ReadJson(JsonReaderWrapper reader, Type objectType, object existingValue)
        {
            var result = new Engine.Runtime.TrinketDictionary();

            // Each pass reads one property together with its whole value, so the next Read lands
            // on the next property name or on the closing EndObject.
            while (reader.Read() && reader.TokenType != JsonTokenWrapper.EndObject)
            {
                var namedTrinket = this.ReadTrinket(reader, tableFactory, expectedTypeContentsOrNull);
                result.Add(namedTrinket.Name, namedTrinket.Trinket);
            }

            // Normalization happens once, at the top level; nested records were already normalized
            // against their member contents inside ReadRecordTrinket.
            if (expectedTypeContentsOrNull != null)
                TypeNormalizer.Normalize(result, expectedTypeContentsOrNull);

            return result;
        }

        internal void WriteTrinket(JsonWriterWrapper writer, Trinket trinket)
        {
            if (trinket is RecordTrinket)
            {
                writer.WriteStartObject();

                var rt = trinket as RecordTrinket;

                // Nested values recurse, so records and tables of any depth serialize as nested
                // objects and arrays.
                foreach (var key in rt.Keys)
                {
                    writer.WritePropertyName(key);
                    this.WriteTrinket(writer, rt[key]);
                }

                writer.WriteEndObject();
            }
            if (trinket is TableTrinket)
            {
                writer.WriteStartArray();

                var tt = trinket as TableTrinket;

                RecordTrinket rt = null;

                // Rows are read back through the provider using its field names, and each one is
                // written as a JSON object.
                foreach (var row in tt.Provider.GetReader().ToRecordTrinkets(tt.Provider.FieldNames))
                {
                    rt = row;

                    this.WriteTrinket(writer, rt);
                }

                writer.WriteEndArray();
            }
            if (trinket is BinaryStreamTrinket)
            {
                // Binary streams are written as a reference to their stored treasure and not as
                // content; ReadTrinket reverses this only when a treasurer is available.
                writer.WriteValue(TREASURE_ID_PREFIX + (trinket as BinaryStreamTrinket).Treasure.Identity.ToString());
            }
            else if (trinket is SimpleTrinket)
                writer.WriteValue(trinket.ToNativeType());
        }

        IComplexContents GetMemberContentsOrNull(IComplexContents typeContentsOrNull, string name)
        {
            // A name the schema does not list gives null, so that member's nested object or array
            // is read without a schema.
            if (typeContentsOrNull != null && typeContentsOrNull.Members.ContainsKey(name))
                return typeContentsOrNull.Members[name].AsComplex().ComplexContents;

            return null;
        }

        internal NamedTrinket ReadTrinket(JsonReaderWrapper reader, ITableTrinketFactory tableFactory, IComplexContents typeContentsOrNull)
        {
            // Precondition: the reader sits on a property name. On return it sits on the value's
            // last token (a scalar, EndObject or EndArray), which the caller's next Read moves
            // past.
            if (reader.TokenType != JsonTokenWrapper.PropertyName)
                throw new Exception("Expected a property name");

            var name = reader.Value as string;

            reader.Read();

            switch (reader.TokenType)
            {
                case JsonTokenWrapper.StartArray:
                    // Arrays and objects receive the member's own schema, not the parent's.
                    var tableTrinket = this.ReadTableTrinket(reader, tableFactory, GetMemberContentsOrNull(typeContentsOrNull, name));
                    return new NamedTrinket(name, tableTrinket);
                case JsonTokenWrapper.StartObject:
                    var table = this.ReadRecordTrinket(reader, tableFactory, GetMemberContentsOrNull(typeContentsOrNull, name));
                    return new NamedTrinket(name, table);
                case JsonTokenWrapper.Integer:
                case JsonTokenWrapper.Float:
                case JsonTokenWrapper.Boolean:
                case JsonTokenWrapper.Null:
                case JsonTokenWrapper.Date:
                    return new NamedTrinket(name, SimpleTrinket.ConvertToTrinket(reader.Value));
                case JsonTokenWrapper.String:
                    var value = reader.Value.ToString();

                    // Only strings that start with the prefix count as binary references; every
                    // other string becomes a simple trinket.
                    if (value.StartsWith(TREASURE_ID_PREFIX))
                    {
                        // Throws for a reference when the converter was built without a treasurer.
                        if (treasurerOrNull == null)
                            throw new InvalidOperationException("Cannot deserialize a treasure if there is no treasurer available in the JsonTrinketEngineConverter.");

                        return new NamedTrinket(name, BinaryStreamTrinket.FromTreasure(new Treasure(ParseAssistant.ParseGuid(value.Substring(TREASURE_ID_PREFIX.Length))), treasurerOrNull));
                    }

                    return new NamedTrinket(name, SimpleTrinket.ConvertToTrinket(reader.Value));
                default:
                    throw new Exception("Something went wrong, no trinket found?");
            }
        }

        internal TableTrinket ReadTableTrinket(JsonReaderWrapper reader, ITableTrinketFactory tableFactory, IComplexContents typeContentsOrNull)
        {
            if (reader.TokenType != JsonTokenWrapper.StartArray)
                throw new Exception("Expected start object");

            reader.Read();

            // An empty array gives an empty table with no columns, even when a schema is present.
            if (reader.TokenType == JsonTokenWrapper.EndArray)
                return TableTrinket.Empty(Enumerable.Empty<string>());

            // Each element must be an object, since every element becomes a row.
            if (reader.TokenType != JsonTokenWrapper.StartObject)
                throw new Exception("Only arrays of objects are supported.");

            var rows = new List<RecordTrinket>();

            var row = this.ReadRecordTrinket(reader, tableFactory, typeContentsOrNull);
            rows.Add(row);

            while (reader.Read() && reader.TokenType != JsonTokenWrapper.EndArray)
            {
                var nextRow = this.ReadRecordTrinket(reader, tableFactory, typeContentsOrNull);
                rows.Add(nextRow);
            }

            // With a schema the columns are exactly its member names; otherwise the columns are
            // the first row's keys that every row has, in the first row's order. Example: rows
            // {a,b,c} and {b,a} give columns a, b.
            var keys = typeContentsOrNull != null ? typeContentsOrNull.Members.Keys : row.Keys.Where(k => rows.All(r => r.ContainsKey(k)));

            var etrr = new RecordTrinketEnumerableReader(rows, keys);

            return tableFactory.CreateTableTrinket(etrr, keys);
        }

        internal RecordTrinket ReadRecordTrinket(JsonReaderWrapper reader, ITableTrinketFactory tableFactory, IComplexContents typeContentsOrNull)
        {
            if (reader.TokenType != JsonTokenWrapper.StartObject)
                throw new Exception("Expected start object");

            var builder = new RecordTrinketBuilder();

            // The schema passed on is this record's own, so each property looks up its member
            // schema from it.
            while (reader.Read() && reader.TokenType != JsonTokenWrapper.EndObject)
            {
                var namedValue = this.ReadTrinket(reader, tableFactory, typeContentsOrNull);
                builder.Add(namedValue.Name, namedValue.Trinket);
            }

            // Normalization follows the reading of all properties, so it sees the full record.
            if (typeContentsOrNull != null)
                builder.Normalize(typeContentsOrNull);

            return builder.ToTrinket();
        }
    }
}
