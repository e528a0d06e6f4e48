/*
 * Converts between JSON and trinket spaces in both directions. Writing walks each named trinket
 * recursively: records become objects, tables become arrays of row objects, binary streams become
 * prefixed identity strings, and scalars become plain values. Reading walks the property tokens
 * and picks a record, table or scalar reader by token type. It passes the expected member contents
 * down so that nested records and tables can be normalized against a type. Async provider, factory
 * and normalizer calls are run to completion synchronously through BlockableTask, and
 * binary-stream values can only be read back when a treasurer was given to the constructor.
 */
using Client.Glossary;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Json.JsonWrappers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine
{
	public class JsonTrinketEngineConverter : IJsonTrinketConverter
	{
		/// <summary>
		/// Created at construction, so tables read through ReadJson are held in memory.
		/// </summary>
		readonly ITableTrinketFactory tableFactory;
		/// <summary>
		/// Marks a string whose remainder is a treasure identity parsed as a Guid.
		/// </summary>
		const string TREASURE_ID_PREFIX = "$binary:";
		/// <summary>
		/// Read back as a nil record; WriteTrinket writes a nil record as JSON null, not as this
		/// marker.
		/// </summary>
		const string NIL_RECORD = "nil_7FA4A61F-1F14-4086-A33F-8F6ED0042F30";

		/// <summary>
		/// Only needed to read binary-stream values; when null, such reads throw
		/// InvalidOperationException.
		/// </summary>
		readonly ITreasurer treasurerOrNull;
		/// <summary>
		/// When set, ReadJson uses it to type nested members and to normalize the top-level result.
		/// </summary>
		readonly IComplexContents expectedTypeContentsOrNull;

		public JsonTrinketEngineConverter(ITreasurer treasurer, IComplexContents expectedContents)
		{
			tableFactory = TableTrinketFactory.StoreInMemoryFactory();
			this.treasurerOrNull = treasurer;
			this.expectedTypeContentsOrNull = expectedContents;
		}

		public JsonTrinketEngineConverter(ITreasurer treasurer)
			: this(treasurer, null)
		{
		}

		public JsonTrinketEngineConverter()
			:this(null, null)
		{
		}

		public bool CanConvert(Type objectType)
		{
			return objectType.GetTypeInfo().ImplementedInterfaces.Any(i => i == typeof(ITrinketSpace));
		}

		public void WriteJson(JsonWriterWrapper writer, object value)
		{
			if (value is ITrinketSpace space)
			{
				writer.WriteStartObject();
				// The named trinkets are fetched once and written in the order ToNamedTrinkets
				// returns them; a value that is not an ITrinketSpace writes nothing at all.
				foreach (var trinket in BlockableTask.Run(async () => await space.ToNamedTrinkets()).GetAwaiter().GetResult())
				{
					writer.WritePropertyName(trinket.Name);
					BlockableTask.Run(async () => await WriteTrinket(writer, trinket.Trinket)).GetAwaiter().GetResult();
				}
				writer.WriteEndObject();
			}
		}

		public object ReadJson(JsonReaderWrapper reader, Type objectType, object existingValue)
		{
			var result = new TrinketDictionary();
			// Expects the reader to be on StartObject: each Read moves to the next property name,
			// ReadTrinket consumes its value, and the loop stops at the closing brace.
			while (reader.Read() && reader.TokenType != JsonTokenWrapper.EndObject)
			{
				var xx = ReadTrinket(reader, tableFactory, expectedTypeContentsOrNull);
				result.Add(xx.Name, xx.Trinket);
			}

			// If an expected type is present, normalize the trinket against the type.
			if (expectedTypeContentsOrNull != null)
			{
				BlockableTask.Run(() => TypeNormalizer.Normalize(result, expectedTypeContentsOrNull)).GetAwaiter().GetResult();
			}

			return result;
		}
		
		public async ValueTask WriteTrinket(JsonWriterWrapper writer, Trinket trinket)
		{
			if (trinket is RecordTrinket recordTrinket)
			{
				writer.WriteStartObject();
				foreach (string key in recordTrinket.Keys)
				{
					writer.WritePropertyName(key);
					await WriteTrinket(writer, recordTrinket[key]);
				}
				writer.WriteEndObject();
			}
			// The record, table and scalar checks are separate weltador; only the scalar branches form
			// an else-if chain, and a trinket matching none of them writes nothing.
			if (trinket is TableTrinket tableTrinket)
			{
				writer.WriteStartArray();
				using (var reader = await tableTrinket.Provider.GetReader())
				{
					// Each row is written through the record branch, so a table becomes an array
					// of objects keyed by the provider's field names.
					await foreach (var row in reader.ToRecordTrinkets(tableTrinket.Provider.FieldNames))
					{
						await WriteTrinket(writer, row);
					}
				}
				writer.WriteEndArray();
			}
			if (trinket is BinaryStreamTrinket bst)
			{
				writer.WriteValue(TREASURE_ID_PREFIX + bst.Treasure.Identity.ToString());
			}
			else if (trinket is NumericTrinket nt && nt.CouldBeInteger)
			{
				// Integral numbers are written as long, so a value of 3.0 is written as 3 rather
				// than as a decimal.
				writer.WriteValue((long)nt.DecimalValue);
			}
			else if (trinket is SimpleTrinket st)
			{
				st.WriteValue(writer);
			}
			else if (trinket is NilRecordTrinket)
			{
				writer.WriteNull();
			}
		}

		/// <summary>
		/// Returns null when no type is given or the member is absent; otherwise the member is read
		/// through AsComplex.
		/// </summary>
		IComplexContents? GetMemberContentsOrNull(IComplexContents? typeContentsOrNull, string name)
		{
			if (typeContentsOrNull != null && typeContentsOrNull.Members.ContainsKey(name))
			{
				return typeContentsOrNull.Members[name].AsComplex().ComplexContents;
			}
			else
			{
				return null;
			}
		}

		public NamedTrinket ReadTrinket(JsonReaderWrapper reader, ITableTrinketFactory tableFactory, IComplexContents? typeContentsOrNull)
		{
			// Precondition: the reader is on a property name. On return it rests on the value's
			// last token, which is the scalar itself or the closing bracket or brace.
			if (reader.TokenType != JsonTokenWrapper.PropertyName)
			{
				throw new Exception("Expected a property name");
			}
			
			string name = reader.Value as string;
			
			reader.Read();

			if (reader.TokenType == JsonTokenWrapper.StartArray)
			{
				var table = ReadTableTrinket(reader, tableFactory, GetMemberContentsOrNull(typeContentsOrNull, name));
				return new NamedTrinket(name, table);
			}
			else if (reader.TokenType == JsonTokenWrapper.StartObject)
			{
				var record = ReadRecordTrinket(reader, tableFactory, GetMemberContentsOrNull(typeContentsOrNull, name));
				return new NamedTrinket(name, record);
			}
			else if (reader.TokenType == JsonTokenWrapper.Null)
			{
				// With a typed record or table member, a JSON null becomes a nil record or an
				// empty table with the type's columns; in every other case it is converted as a
				// scalar.
				if (typeContentsOrNull != null)
				{
					if (typeContentsOrNull.Members.ContainsKey(name) && typeContentsOrNull.Members[name].IsRecord())
					{
						return new NamedTrinket(name, NilRecordTrinket.Instance);
					}
					if (typeContentsOrNull.Members.ContainsKey(name) && typeContentsOrNull.Members[name].IsTable())
					{
						var contents = GetMemberContentsOrNull(typeContentsOrNull, name);
						var columns = contents != null ? contents.Members.Keys : Enumerable.Empty<string>();
						return new NamedTrinket(name, TableTrinket.Empty(columns));
					}
				}

				return new NamedTrinket(name, SimpleTrinket.ConvertToTrinket(reader.Value));
			}
			else if (
				reader.TokenType == JsonTokenWrapper.Date ||
				reader.TokenType == JsonTokenWrapper.Integer ||
				reader.TokenType == JsonTokenWrapper.Boolean ||
				reader.TokenType == JsonTokenWrapper.Float
			)
			{
				return new NamedTrinket(name, SimpleTrinket.ConvertToTrinket(reader.Value));
			}
			else if (reader.TokenType == JsonTokenWrapper.String)
			{
				var str = reader.Value.ToString();
				// Everything after the prefix must parse as a Guid, otherwise Guid.Parse throws.
				if (str.StartsWith(TREASURE_ID_PREFIX))
				{
					if (treasurerOrNull == null)
					{
						throw new InvalidOperationException("Cannot deserialize a treasure if there is no treasurer available in the JsonTrinketEngineConverter.");
					}
					var trinket = BinaryStreamTrinket.FromTreasure(new Treasure(new TreasureId(Guid.Parse(str.Substring(TREASURE_ID_PREFIX.Length)))), treasurerOrNull);
					return new NamedTrinket(name, trinket);
				}
				else if (str == NIL_RECORD)
				{
					return new NamedTrinket(name, NilRecordTrinket.Instance);
				}
				else
				{
					return new NamedTrinket(name, SimpleTrinket.ConvertToTrinket(reader.Value));
				}
			}

			// Reached only for token types that none of the branches above handle.
			throw new Exception("Something went wrong, no trinket found?");
		}

		public TableTrinket ReadTableTrinket(JsonReaderWrapper reader, ITableTrinketFactory tableFactory, IComplexContents? typeContentsOrNull)
		{
			if (reader.TokenType != JsonTokenWrapper.StartArray)
			{
				throw new Exception("Expected start object");
			}

			reader.Read();

			// Empty table.
			if (reader.TokenType == JsonTokenWrapper.EndArray)
			{
				// Columns come from the type if one is given; otherwise the empty table has no
				// columns.
				return TableTrinket.Empty(typeContentsOrNull?.Members?.Keys ?? Enumerable.Empty<string>());
			}

			if (reader.TokenType != JsonTokenWrapper.StartObject)
			{
				throw new Exception("Only arrays of objects are supported.");
			}

			var rows = new List<RecordTrinket>();
			var first = ReadRecordTrinket(reader, tableFactory, typeContentsOrNull);
			rows.Add(first);

			// Each Read moves past the previous row's closing brace to the next StartObject, or to
			// EndArray, which ends the loop.
			while (reader.Read() && reader.TokenType != JsonTokenWrapper.EndArray)
			{
				var row = ReadRecordTrinket(reader, tableFactory, typeContentsOrNull);
				rows.Add(row);
			}

			// Without a type, the columns are the first row's keys that every row contains. For
			// example, rows {a,b} and {a} give only column a, and a key that appears only in later
			// rows is dropped.
			var columns = typeContentsOrNull != null
				? typeContentsOrNull.Members.Keys
				: first.Keys.Where(k => rows.All(r => r.ContainsKey(k)));

			var tableReader = new RecordTrinketEnumerableReader(rows, columns);
			return BlockableTask.Run(async () => await tableFactory.CreateTableTrinket(tableReader, columns)).GetAwaiter().GetResult();
		}

		public RecordTrinket ReadRecordTrinket(JsonReaderWrapper reader, ITableTrinketFactory tableFactory, IComplexContents? typeContentsOrNull)
		{
			if (reader.TokenType != JsonTokenWrapper.StartObject)
			{
				throw new Exception("Expected start object");
			}

			var builder = new RecordTrinketBuilder();
			// Stops on the record's closing brace, so the caller's next Read moves on to the
			// following token.
			while (reader.Read() && reader.TokenType != JsonTokenWrapper.EndObject)
			{
				var xx = ReadTrinket(reader, tableFactory, typeContentsOrNull);
				builder.Add(xx.Name, xx.Trinket);
			}

			// If an expected type is present, normalize the trinket against the type.
			if (typeContentsOrNull != null)
			{
				// Nested records are normalized here, before the record is built, so the parent
				// receives an already typed record.
				BlockableTask.Run(() => builder.Normalize(typeContentsOrNull)).GetAwaiter().GetResult();
			}

			return builder.ToTrinket();
		}
	}
}
