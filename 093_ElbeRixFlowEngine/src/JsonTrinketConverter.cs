/*
 * Converts trinket spaces to and from JSON objects. Writing walks each named trinket recursively:
 * records become objects, tables become arrays of objects, binary streams become a prefixed
 * identity string, integral numbers become long values and nil records become null. Reading walks
 * property tokens through ReadTrinket, which hands off to the table and record readers; these
 * recurse back into it and pass down the member contents of the expected type, so nulls and empty
 * arrays get typed values. Reads through the public entry points build tables with an in-memory
 * factory, and records and the top-level space are normalized whenever expected contents are
 * present.
 */
using Client.Glossary;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Json.JsonWrappers;

namespace ElbeRix.Flow.Engine
{
	public class JsonTrinketConverter
	{
		/// <summary>
		/// Shared by every public read method, so tables read through them are held in memory.
		/// </summary>
		private readonly ITableTrinketFactory tableFactory = TableTrinketFactory.StoreInMemoryFactory();
		public const string TREASURE_ID_PREFIX = "$binary:";
		/// <summary>
		/// Reading a string equal to this yields the nil record instance; writing a nil record
		/// emits null instead of this marker.
		/// </summary>
		private const string NIL_RECORD = "nil_7FA4A61F-1F14-4086-A33F-8F6ED0042F30";
		/// <summary>
		/// Needed only when a string with the treasure prefix is read; ReadTrinket throws if this
		/// is null at that point.
		/// </summary>
		private readonly ITreasurer treasurerOrNull;
		private readonly IComplexContents? expectedTypeContentsOrNull;

		public JsonTrinketConverter(ITreasurer treasurer, IComplexContents expectedContents)
		{
			treasurerOrNull = treasurer;
			expectedTypeContentsOrNull = expectedContents;
		}

		public async ValueTask WriteJson(JsonWriterWrapper writer, ITrinketSpace space)
		{
			writer.WriteStartObject();
			foreach (var t in await space.ToNamedTrinkets())
			{
				writer.WritePropertyName(t.Name);
				await WriteTrinket(writer, t.Trinket);
			}
			writer.WriteEndObject();
		}

		public async ValueTask<TrinketDictionary> ReadJson(JsonReaderWrapper reader)
		{
			var space = new TrinketDictionary();

			// A fresh reader sits on None, so this Read moves it onto the object's StartObject;
			// each Read in the loop then lands on a property name, as ReadTrinket requires.
			if (reader.TokenType == JsonTokenWrapper.None)
				reader.Read();

			while (reader.Read() && reader.TokenType != JsonTokenWrapper.EndObject)
			{
				var t = await ReadTrinket(reader, tableFactory, expectedTypeContentsOrNull);
				space.Add(t.Name, t.Trinket);
			}
			
			if (expectedTypeContentsOrNull != null)
				await TypeNormalizer.Normalize(space, expectedTypeContentsOrNull);

			return space;
		}

		public async ValueTask WriteTrinket(JsonWriterWrapper writer, Trinket trinket)
		{
			if (trinket is RecordTrinket recordTrinket)
			{
				writer.WriteStartObject();
				foreach (var propName in recordTrinket.Keys)
				{
					writer.WritePropertyName(propName);
					await WriteTrinket(writer, recordTrinket[propName]);
				}
				writer.WriteEndObject();
			}
			if (trinket is TableTrinket tableTrinket)
			{
				writer.WriteStartArray();
				// The reader is disposed when this block ends, after the closing bracket is
				// written.
				using var reader = await tableTrinket.Provider.GetReader();
				// Each row is rebuilt as a record using the provider's field names and written as
				// a nested object.
				await foreach (var record in reader.ToRecordTrinkets(tableTrinket.Provider.FieldNames))
				{
					await WriteTrinket(writer, record);
				}
				writer.WriteEndArray();
			}
			if (trinket is BinaryStreamTrinket streamTrinket)
			{
				// The output is the prefix followed by the identity text, which ReadTrinket turns
				// back into a GUID.
				writer.WriteValue(TREASURE_ID_PREFIX + streamTrinket.Treasure.Identity.ToString());
			}
			else if (trinket is NumericTrinket numeric && numeric.CouldBeInteger)
			{
				// A numeric value such as 3.0 that could be an integer is written as the integer
				// 3.
				writer.WriteValue((long?)numeric.DecimalValue);
			}
			else if (trinket is SimpleTrinket simpleTrinket)
			{
				simpleTrinket.WriteValue(writer);
			}
			else if (trinket is NilRecordTrinket)
			{
				writer.WriteNull();
			}
		}

		/// <summary>
		/// Returns the nested contents of the named member, or null when there is no type or the
		/// member is unknown.
		/// </summary>
		private IComplexContents? GetMemberContentsOrNull(IComplexContents? typeContentsOrNull, string name)
		{
			if (typeContentsOrNull != null && typeContentsOrNull.Members.ContainsKey(name))
				return typeContentsOrNull.Members[name].AsComplex().ComplexContents;
			return null;
		}

		/// <summary>
		/// Expects the reader on a property name and returns with the reader on the value's last
		/// token, either its scalar or its closing bracket, so the caller's next Read reaches the
		/// following property.
		/// </summary>
		private async ValueTask<NamedTrinket> ReadTrinket(JsonReaderWrapper reader, ITableTrinketFactory factory, IComplexContents? typeContentsOrNull)
		{
			if (reader.TokenType != JsonTokenWrapper.PropertyName)
				throw new Exception("Expected a property name");
			var name = reader.Value as string;

			reader.Read();
			switch (reader.TokenType)
			{
				case JsonTokenWrapper.StartArray:
					var table = await ReadTableTrinket(reader, factory, GetMemberContentsOrNull(typeContentsOrNull, name!));
					return new NamedTrinket(name!, table);
				case JsonTokenWrapper.StartObject:
					var trinket = await ReadRecordTrinket(reader, factory, GetMemberContentsOrNull(typeContentsOrNull, name!));
					return new NamedTrinket(name!, trinket);
				case JsonTokenWrapper.Null:
					// if type contents contains a record, we know it should be NilRecord
					if (typeContentsOrNull != null && typeContentsOrNull.Members.ContainsKey(name!) && typeContentsOrNull.Members[name!].IsRecord())
						return new NamedTrinket(name!, NilRecordTrinket.Instance);
					if (typeContentsOrNull != null && typeContentsOrNull.Members.ContainsKey(name!) && typeContentsOrNull.Members[name!].IsTable())
						return new NamedTrinket(name!, TableTrinket.Empty(GetMemberContentsOrNull(typeContentsOrNull, name!)?.Members.Keys ?? Enumerable.Empty<string>()));
					return new NamedTrinket(name!, SimpleTrinket.ConvertToTrinket(reader.Value));
				case JsonTokenWrapper.Boolean:
				case JsonTokenWrapper.Float:
				case JsonTokenWrapper.Integer:
				case JsonTokenWrapper.Date:
					return new NamedTrinket(name!, SimpleTrinket.ConvertToTrinket(reader.Value));
				case JsonTokenWrapper.String:
					var stringval = reader.Value.ToString()!;
					// A prefixed string is treated as a reference to a stored treasure, and the
					// remainder must parse as a GUID.
					if (stringval.StartsWith(TREASURE_ID_PREFIX))
					{
						if (treasurerOrNull == null)
							throw new InvalidOperationException("Cannot deserialize a treasure if there is no treasurer available in the JsonTrinketEngineConverter.");
						return new NamedTrinket(name!, BinaryStreamTrinket.FromTreasure(new Treasure(new TreasureId(Guid.Parse(stringval.Substring(TREASURE_ID_PREFIX.Length)))), treasurerOrNull));
					}
					if (stringval == NIL_RECORD)
						return new NamedTrinket(name!, NilRecordTrinket.Instance);
					return new NamedTrinket(name!, SimpleTrinket.ConvertToTrinket(reader.Value));
				default:
					throw new Exception("Something went wrong, no trinket found?");
			}
		}

		/// <summary>
		/// Expects the reader one token before the array, then steps onto StartArray.
		/// </summary>
		public ValueTask<TableTrinket> ReadTableTrinket(JsonReaderWrapper reader, IComplexContents? typeContentsOrNull)
		{
			reader.Read();
			return ReadTableTrinket(reader, tableFactory, typeContentsOrNull);
		}

		private async ValueTask<TableTrinket> ReadTableTrinket(JsonReaderWrapper reader, ITableTrinketFactory factory, IComplexContents? typeContentsOrNull)
		{
			if (reader.TokenType != JsonTokenWrapper.StartArray)
				throw new Exception("Expected start object");
			reader.Read();
			// An empty array takes its field names from the expected members, or gets none when no
			// type is known.
			if (reader.TokenType == JsonTokenWrapper.EndArray)
			{
				// empty list
				return TableTrinket.Empty(typeContentsOrNull?.Members != null ? typeContentsOrNull.Members.Keys : Enumerable.Empty<string>());
			}
			if (reader.TokenType != JsonTokenWrapper.StartObject)
				throw new Exception("Only arrays of objects are supported.");

			// gather a list of records.
			var rows = new List<RecordTrinket>();
			var firstRecord = await ReadRecordTrinket(reader, factory, typeContentsOrNull);
			rows.Add(firstRecord);
			// After each record the reader sits on that record's EndObject, so this Read reaches
			// the next StartObject or the array's EndArray.
			while (reader.Read() && reader.TokenType != JsonTokenWrapper.EndArray)
			{
				var trinket = await ReadRecordTrinket(reader, factory, typeContentsOrNull);
				rows.Add(trinket);
			}
			// Without a type, the fields are the first record's keys that every row also has, in
			// the first record's order; for example, rows {a,b} and {a} give [a].
			IEnumerable<string> orderedFields = typeContentsOrNull == null
				? firstRecord.Keys.Where(k => rows.All(r => r.ContainsKey(k))).ToList()
				: typeContentsOrNull.Members.Keys;

			// create the storage table from the records.
			var seqReader = new RecordTrinketEnumerableReader(rows, orderedFields);
			return await factory.CreateTableTrinket(seqReader, orderedFields);
		}

		/// <summary>
		/// Expects the reader one token before the object, then steps onto StartObject.
		/// </summary>
		public ValueTask<RecordTrinket> ReadRecordTrinket(JsonReaderWrapper reader, IComplexContents? typeContentsOrNull)
		{
			reader.Read();
			return ReadRecordTrinket(reader, tableFactory, typeContentsOrNull);
		}

		private async ValueTask<RecordTrinket> ReadRecordTrinket(JsonReaderWrapper reader, ITableTrinketFactory factory, IComplexContents? typeContentsOrNull)
		{
			if (reader.TokenType != JsonTokenWrapper.StartObject)
				throw new Exception("Expected start object");
			var builder = new RecordTrinketBuilder();
			while (reader.Read() && reader.TokenType != JsonTokenWrapper.EndObject)
			{
				var t = await ReadTrinket(reader!, factory, typeContentsOrNull);
				builder.Add(t.Name, t.Trinket);
			}
			// Normalization against the expected contents runs only once all properties have been
			// added.
			if (typeContentsOrNull != null)
				await builder.Normalize(typeContentsOrNull);
			return builder.ToTrinket();
		}
	}
}
