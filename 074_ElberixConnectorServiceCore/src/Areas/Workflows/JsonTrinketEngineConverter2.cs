/*
 * Converts between JSON and trinket values. For writing, WriteJson emits a trinket space as one
 * JSON object, and the recursive WriteTrinket maps each value: records become objects, tables
 * become arrays of row objects, binary streams become prefixed identity strings, and simple values
 * become scalars. For reading, ReadJson loops over properties and ReadTrinket dispatches on the
 * token after each name to ReadTableTrinket, ReadRecordTrinket or a scalar conversion. The
 * optional expected type contents is passed down one member at a time through
 * GetMemberContentsOrNull, and it decides the shape of empty or null tables and records. Each read
 * method needs the reader on its own start token and leaves it on its closing token, so the
 * caller's next Read moves on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Json.JsonWrappers;

namespace Elberix.Connector.Service.Core.Areas.Workflows
{
    public class JsonTrinketEngineConverter2 : IJsonTrinketConverter
    {
        /// <summary>
        /// Either argument may be null through the chained constructors. The in-memory table
        /// factory is the one ReadJson uses to build every table it reads.
        /// </summary>
        public JsonTrinketEngineConverter2(ITreasurer treasurer, IComplexContents expectedContents)
        {
            this.tableFactory = TableTrinketFactory.StoreInMemoryFactory();;
            this.treasurerOrNull = treasurer;
            this.expectedTypeContentsOrNull = expectedContents;
        }

        public JsonTrinketEngineConverter2(ITreasurer treasurer) : this(treasurer, null)
        {
        }
        
        public JsonTrinketEngineConverter2() : this(null, null)
        {
        }
        
        /// <summary>
        /// Matches any type whose implemented interfaces include ITrinketSpace. The interface type
        /// itself does not list itself, so it does not match.
        /// </summary>
        public bool CanConvert(Type objectType)
        {
            return objectType.GetTypeInfo().ImplementedInterfaces.Any(i => i == typeof(ITrinketSpace));
        }
        
        /// <summary>
        /// A value that is not an ITrinketSpace produces no output at all. Each property's value is
        /// written by blocking on the async WriteTrinket.
        /// </summary>
        public void WriteJson(JsonWriterWrapper writer, object value)
        {
            if (value is ITrinketSpace ts)
            {
                writer.WriteStartObject();
                foreach (var namedTrinket in ToNamedTrinkets(ts))
                {
                    writer.WritePropertyName(namedTrinket.Name);
                    WriteTrinket(writer, namedTrinket.Trinket).Wait();
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Expects the reader on the object's start token. Each Read then lands on a property name,
        /// which ReadTrinket consumes, and the loop stops at the matching EndObject.
        /// </summary>
        public object ReadJson(JsonReaderWrapper reader, Type objectType, object existingValue)
        {
            var result = new TrinketDictionary();
            while (reader.Read() && reader.TokenType != JsonTokenWrapper.EndObject)
            {
                var tn = ReadTrinket(reader, this.tableFactory, this.expectedTypeContentsOrNull).Result;
                result.Add(tn.Name, tn.Trinket);
            }
            return result;
        }

        /// <summary>
        /// Errors are written to the console and rethrown to the caller.
        /// </summary>
        public async Task WriteTrinket(JsonWriterWrapper writer, Trinket trinket)
        {
            try
            {
                // Records recurse key by key, so nested records and tables are written
                // depth-first.
                if (trinket is RecordTrinket rt)
                {
                    writer.WriteStartObject();

                    foreach (var key in rt.Keys)
                    {
                        writer.WritePropertyName(key);
                        await WriteTrinket(writer, rt[key]);
                    }

                    writer.WriteEndObject();
                }

                if (trinket is TableTrinket tt)
                {
                    writer.WriteStartArray();
                    // Rows are streamed from the provider's reader and written as objects with the
                    // provider's field names. The using block disposes the reader once the last
                    // row is written.
                    using (var tableTrinketReader = await tt.Provider.GetReader())
                        await foreach (var rtt in tableTrinketReader.ToRecordTrinkets(tt.Provider.FieldNames))
                            await WriteTrinket(writer, rtt);
                    writer.WriteEndArray();
                }

                // A binary stream is written as its treasure identity after the "$binary:" prefix,
                // not as its content.
                if (trinket is BinaryStreamTrinket bst)
                    writer.WriteValue($"{TREASURE_ID_PREFIX}{bst.Treasure.Identity}");
                else if (trinket is NumericTrinket nt && nt.CouldBeInteger)
                    writer.WriteValue((long)nt.DecimalValue);
                else if (trinket is SimpleTrinket)
                    writer.WriteValue(trinket.ToNativeType());
                else if (trinket is NilRecordTrinket)
                    writer.WriteNull();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }
        
        /// <summary>
        /// Returns the named member's complex contents only when the name is a declared member. A
        /// null input or an unknown name gives null.
        /// </summary>
        private IComplexContents? GetMemberContentsOrNull(IComplexContents? typeContentsOrNull, string name)
        {
            return typeContentsOrNull?.Members.ContainsKey(name) ?? false
                ? typeContentsOrNull!.Members[name].AsComplex().ComplexContents
                : null;
        }

        public async Task<NamedTrinket> ReadTrinket(JsonReaderWrapper reader, ITableTrinketFactory tableFactory,
            IComplexContents? typeContentsOrNull)
        {
            try
            {
                // The reader must be on a property name. The value token is read next, and scalar
                // cases leave the reader on that token.
                if (reader.TokenType != JsonTokenWrapper.PropertyName)
                    throw new Exception("Expected a property name");

                var name = reader.Value as string;
                reader.Read();

                switch (reader.TokenType)
                {
                    case JsonTokenWrapper.StartArray:
                        var t = await ReadTableTrinket(reader, tableFactory, GetMemberContentsOrNull(typeContentsOrNull, name));
                        return new NamedTrinket(name, t);
                    case JsonTokenWrapper.StartObject:
                        var rt = ReadRecordTrinket(reader, tableFactory, GetMemberContentsOrNull(typeContentsOrNull, name));
                        return new NamedTrinket(name, rt);
                    // With expected contents, a null for a declared record member becomes the nil
                    // record. A null for a declared table member becomes an empty table with that
                    // table's declared columns. Any other null goes through the simple conversion.
                    case JsonTokenWrapper.Null:
                        if (typeContentsOrNull != null)
                        {
                            if (typeContentsOrNull.Members.ContainsKey(name) && typeContentsOrNull.Members[name].IsRecord())
                            {
                                return new NamedTrinket(name, NilRecordTrinket.Instance);
                            }

                            if (typeContentsOrNull.Members.ContainsKey(name) && typeContentsOrNull.Members[name].IsTable())
                            {
                                var members = GetMemberContentsOrNull(typeContentsOrNull, name)?.Members.Keys
                                              ?? Enumerable.Empty<string>();
                                return new NamedTrinket(name,
                                    TableTrinket.Empty(members));
                            }
                        }

                        return new NamedTrinket(name, SimpleTrinket.ConvertToTrinket(reader.Value!));

                    case JsonTokenWrapper.Integer:
                    case JsonTokenWrapper.Float:
                    case JsonTokenWrapper.Boolean:
                    case JsonTokenWrapper.Date:
                        return new NamedTrinket(name, SimpleTrinket.ConvertToTrinket(reader.Value!));

                    case JsonTokenWrapper.String:
                        var dt = reader.Value.ToString();

                        // A string equal to the NIL_RECORD sentinel is read back as the nil record
                        // rather than as text.
                        if (dt == NIL_RECORD)
                        {
                            return new NamedTrinket(name, NilRecordTrinket.Instance);
                        }

                        return new NamedTrinket(name, SimpleTrinket.ConvertToTrinket(reader.Value));

                    default:
                        throw new Exception("Something went wrong, no trinket found?");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        public async Task<TableTrinket> ReadTableTrinket(JsonReaderWrapper reader, ITableTrinketFactory tableFactory,
            IComplexContents? typeContentsOrNull)
        {
            // Arrays must hold objects only. An empty array becomes an empty table whose columns
            // are the expected members, or no columns when none are known.
            if (reader.TokenType != JsonTokenWrapper.StartArray)
                throw new Exception("Expected start object");

            reader.Read();

            if (reader.TokenType == JsonTokenWrapper.EndArray)
            {
                var members = typeContentsOrNull?.Members != null
                    ? typeContentsOrNull.Members.Keys
                    : Enumerable.Empty<string>();
                return TableTrinket.Empty(members);
            }
            if (reader.TokenType != JsonTokenWrapper.StartObject)
                throw new Exception("Only arrays of objects are supported.");

            // The first row is read before the loop because the reader already sits on its
            // StartObject. After each row, Read moves to the next StartObject or to EndArray.
            var rows = new List<RecordTrinket>
            {
                ReadRecordTrinket(reader, tableFactory, typeContentsOrNull)
            };

            while (reader.Read() && reader.TokenType != JsonTokenWrapper.EndArray)
            {
                var rt = ReadRecordTrinket(reader, tableFactory, typeContentsOrNull);
                rows.Add(rt);
            }

            // Without expected contents, the columns are the first row's keys that every row has.
            // For example, rows {a,b} and {a} give only column a, in the first row's order.
            var fieldNames = typeContentsOrNull != null
                ? typeContentsOrNull.Members.Keys
                : rows[0].Keys.Where(k => rows.All(r => r.ContainsKey(k)));

            RecordTrinketEnumerableReader trinketReader = new RecordTrinketEnumerableReader(rows, fieldNames);
            return await tableFactory.CreateTableTrinket(trinketReader, fieldNames);

        }

        public RecordTrinket ReadRecordTrinket(JsonReaderWrapper reader, ITableTrinketFactory tableFactory,
            IComplexContents? typeContentsOrNull)
        {            
            // Each member is read with the same contents, so ReadTrinket can look up nested
            // members by name. When contents are given, the builder is normalized against them.
            if (reader.TokenType != JsonTokenWrapper.StartObject)
                throw new Exception("Expected start object");

            var builder = new RecordTrinketBuilder();
            while (reader.Read() && reader.TokenType != JsonTokenWrapper.EndObject)
            {
                var namedTrinket = ReadTrinket(reader, tableFactory, typeContentsOrNull).Result;
                builder.Add(namedTrinket.Name, namedTrinket.Trinket);
            }

            if (typeContentsOrNull != null)
            {
                builder.Normalize(typeContentsOrNull);
            }

            return builder.ToTrinket();
        }

        /// <summary>
        /// Lazily reads each name's value and blocks on each read as the sequence is enumerated.
        /// </summary>
        public IEnumerable<NamedTrinket> ToNamedTrinkets(ITrinketSpace trinkets) => trinkets.Names.Select(n => new NamedTrinket(n, trinkets.Read(n).Result));

        private readonly ITableTrinketFactory tableFactory;
        private const string TREASURE_ID_PREFIX = "$binary:";
        private const string NIL_RECORD = "nil_7FA4A61F-1F14-4086-A33F-8F6ED0042F30";
        private readonly ITreasurer? treasurerOrNull;
        private readonly IComplexContents? expectedTypeContentsOrNull;
    }
}
