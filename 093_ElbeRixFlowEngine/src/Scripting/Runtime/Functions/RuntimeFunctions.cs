using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.XPath;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting.Runtime.Util;
using Newtonsoft.Json.Linq;

namespace ElbeRix.Flow.Engine.Scripting.Runtime
{
	/// <summary>
	/// The built-in functions on trinket values. Row predicates are evaluated per row in a
	/// RecordTrinketScope over this library's scope, so they see the row's fields as bare names
	/// and the outer variables behind them.
	/// </summary>
	internal class RuntimeFunctions : Functions
	{
		class RuntimeFunctionException : Exception
		{
			public RuntimeFunctionException(string message) : base(message)
			{
			}
		}

		private static readonly ThreadSafeRandom random = new ThreadSafeRandom();

		/// <summary>
		/// Binaries made by EncodeText are kept here, in memory, as this library has no access to
		/// the execution's treasurer.
		/// </summary>
		private static readonly ITreasurer treasurer = new InMemoryTreasurer();

		private readonly IExpressionScope scope;
		private readonly TrinketLiteralAdapter adapter;

		static RuntimeFunctions()
		{
			// Code pages other than the Unicode ones, ASCII and Latin-1 (such as 1252) are known to
			// .NET only through this provider.
			Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
		}

		public RuntimeFunctions(IExpressionScope scope, TrinketLiteralAdapter trinketLiteralAdapter)
		{
			this.scope = scope;
			this.adapter = trinketLiteralAdapter;
		}

		private static Trinket ExpectTrinket(IValue value)
		{
			if (value == null)
				throw new ArgumentNullException(nameof(value));

			if (value is UndefinedValue)
				throw new ArgumentException("Value is undefined.");

			return value.AsTrinket().Trinket;
		}

		private static string ExpectString(IValue value)
		{
			return ExpectTrinket(value).ConvertToStringTrinket().Value;
		}

		/// <summary>
		/// Not-a-number is rejected, as the arithmetic operators do.
		/// </summary>
		private static decimal ExpectNumber(IValue value)
		{
			return ExpectTrinket(value).ThrowIfNaN().DecimalValue;
		}

		private static DateTime ExpectDate(IValue value)
		{
			return ExpectTrinket(value).ConvertToDateTimeTrinket().Value;
		}

		private static TableTrinket ExpectTable(IValue value)
		{
			return ExpectTrinket(value) as TableTrinket ?? throw new RuntimeFunctionException("Expected a table");
		}

		private static TupleTrinket ExpectTuple(IValue value)
		{
			return ExpectTrinket(value) as TupleTrinket ?? throw new RuntimeFunctionException("Expected a tuple (e.g. a table column)");
		}

		/// <summary>
		/// The encoding is a code page number; a missing one means UTF-8.
		/// </summary>
		private static Encoding ExpectEncoding(IValue encodingOrNull)
		{
			return encodingOrNull == null ? Encoding.UTF8 : Encoding.GetEncoding((int)ExpectNumber(encodingOrNull));
		}

		private static bool IsNumeric(Trinket trinket)
		{
			return trinket is SimpleTrinket simple && simple.TryParseNumber(out var number) && !number.IsNaN;
		}

		/// <summary>
		/// A one-column table whose column is named "value", one row per item.
		/// </summary>
		private static IValue ValueTable(IEnumerable<string> values)
		{
			return TrinketValueObject.Create(new TableTrinket(new MemoryTableTrinketDataProvider(
				new[] { "value" },
				values.Select(v => (IEnumerable<Trinket>)new Trinket[] { StringTrinket.Create(v) }).ToList())));
		}

		private static IValue RecordTable(IList<Dictionary<string, Trinket>> rows, IEnumerable<string> fieldNames)
		{
			return TrinketValueObject.Create(new TableTrinket(new MemoryTableTrinketDataProvider(rows, fieldNames)));
		}

		/// <summary>
		/// A missing predicate matches every row.
		/// </summary>
		private async ValueTask<bool> Matches(RecordTrinket row, CompiledExpression expressionOrNull)
		{
			return expressionOrNull == null ||
				(await expressionOrNull.Evaluate(new RecordTrinketScope(row, scope), adapter)).IsTruthy;
		}

		/// <summary>
		/// Copies the rows whose predicate result equals keep into a new in-memory table.
		/// </summary>
		private async ValueTask<IValue> FilterRows(TableTrinket table, CompiledExpression expression, bool keep)
		{
			var rows = new List<Dictionary<string, Trinket>>();

			using (var reader = await table.GetReader())
			{
				while (await reader.Read())
				{
					var row = reader.ToRecordTrinket(table.FieldNames);

					if (await Matches(row, expression) == keep)
						rows.Add(row.ToDictionary());
				}
			}

			return RecordTable(rows, table.FieldNames);
		}

		/// <summary>
		/// A record with the table's fields, each holding an empty text.
		/// </summary>
		private static RecordTrinket EmptyRow(TableTrinket table)
		{
			return new RecordTrinket(table.FieldNames.ToDictionary(f => f, f => (Trinket)StringTrinket.Empty));
		}

		public override IValue Upper(IValue value)
		{
			return TrinketValueObject.Create(ExpectString(value).ToUpper());
		}

		public override IValue Lower(IValue value)
		{
			return TrinketValueObject.Create(ExpectString(value).ToLower());
		}

		public override IValue Replace(IValue value, IValue from, IValue to)
		{
			return TrinketValueObject.Create(ExpectString(value).Replace(ExpectString(from), ExpectString(to)));
		}

		public override IValue Guid()
		{
			return TrinketValueObject.Create(System.Guid.NewGuid().ToString());
		}

		/// <summary>
		/// The number is truncated to a UTF-16 code unit, so 65.9 gives "A".
		/// </summary>
		public override IValue Chr(IValue value)
		{
			return TrinketValueObject.Create(new string((char)(int)ExpectNumber(value), 1));
		}

		/// <summary>
		/// A count past the length gives the whole text.
		/// </summary>
		public override IValue Left(IValue value, IValue count)
		{
			var text = ExpectString(value);

			return TrinketValueObject.Create(text.Substring(0, Math.Min((int)ExpectNumber(count), text.Length)));
		}

		public override IValue Right(IValue value, IValue count)
		{
			var text = ExpectString(value);

			return TrinketValueObject.Create(text.Substring(text.Length - Math.Min((int)ExpectNumber(count), text.Length)));
		}

		/// <summary>
		/// The start is zero-based; a range past the end throws.
		/// </summary>
		public override IValue Mid(IValue value, IValue pos, IValue count)
		{
			return TrinketValueObject.Create(ExpectString(value).Substring((int)ExpectNumber(pos), (int)ExpectNumber(count)));
		}

		public override IValue Len(IValue value)
		{
			return TrinketValueObject.Create(NumericTrinket.Create(ExpectString(value).Length));
		}

		/// <summary>
		/// The position is zero-based, and -1 means not found.
		/// </summary>
		public override IValue Instr(IValue value, IValue search)
		{
			return TrinketValueObject.Create(NumericTrinket.Create(ExpectString(value).IndexOf(ExpectString(search))));
		}

		public override IValue Trim(IValue value)
		{
			return TrinketValueObject.Create(ExpectString(value).Trim());
		}

		public override IValue Val(IValue value)
		{
			return TrinketValueObject.Create(ExpectTrinket(value).ConvertToNumericTrinket());
		}

		public override IValue RegexMatch(IValue input, IValue pattern)
		{
			return TrinketValueObject.Create(Regex.IsMatch(ExpectString(input), ExpectString(pattern)));
		}

		public override IValue RegexMatches(IValue input, IValue pattern)
		{
			return ValueTable(Regex.Matches(ExpectString(input), ExpectString(pattern)).Select(m => m.Value));
		}

		public override IValue RegexReplace(IValue input, IValue pattern, IValue replacement)
		{
			return TrinketValueObject.Create(Regex.Replace(ExpectString(input), ExpectString(pattern), ExpectString(replacement)));
		}

		/// <summary>
		/// Empty pieces are kept, so "a,,b" gives three rows.
		/// </summary>
		public override IValue Split(IValue input, IValue delimiter)
		{
			return ValueTable(ExpectString(input).Split(new[] { ExpectString(delimiter) }, StringSplitOptions.None));
		}

		/// <summary>
		/// The in-memory treasurer completes at once, so waiting here does not block.
		/// </summary>
		public override IValue EncodeText(IValue text, IValue encoding)
		{
			var bytes = ExpectEncoding(encoding).GetBytes(ExpectString(text));

			return TrinketValueObject.Create(BinaryStreamTrinket.FromStream(new MemoryStream(bytes), treasurer).GetAwaiter().GetResult());
		}

		/// <summary>
		/// A byte-order mark at the start of the data overrides the given encoding.
		/// </summary>
		public override async ValueTask<IValue> DecodeText(IValue data, IValue encoding)
		{
			var binary = ExpectTrinket(data).ConvertToBinaryStreamTrinket();

			using (var reader = new StreamReader(await binary.Read(), ExpectEncoding(encoding)))
			{
				return TrinketValueObject.Create(await reader.ReadToEndAsync());
			}
		}

		/// <summary>
		/// A binary is encoded as it is; a text is first turned into bytes with the encoding.
		/// </summary>
		public override async ValueTask<IValue> Base64Encode(IValue data, IValue encoding)
		{
			var trinket = ExpectTrinket(data);
			var bytes = trinket is BinaryStreamTrinket binary
				? await binary.ToByteArray()
				: ExpectEncoding(encoding).GetBytes(ExpectString(data));

			return TrinketValueObject.Create(Convert.ToBase64String(bytes));
		}

		public override IValue Base64DecodeText(IValue data, IValue encoding)
		{
			return TrinketValueObject.Create(ExpectEncoding(encoding).GetString(Convert.FromBase64String(ExpectString(data))));
		}

		/// <summary>
		/// Form encoding: a space becomes "+".
		/// </summary>
		public override IValue UrlEncode(IValue input)
		{
			return TrinketValueObject.Create(WebUtility.UrlEncode(ExpectString(input)));
		}

		public override IValue UrlDecode(IValue input)
		{
			return TrinketValueObject.Create(WebUtility.UrlDecode(ExpectString(input)));
		}

		/// <summary>
		/// Now, ToUTC and ToLocal use the time zone of the scope's resolution context.
		/// </summary>
		public override IValue Now()
		{
			return TrinketValueObject.Create(new DateTimeTrinket(
				TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, scope.ResolutionContext.TimeZoneInfo)));
		}

		public override IValue Date(IValue value)
		{
			return TrinketValueObject.Create(ExpectTrinket(value).ConvertToDateTimeTrinket());
		}

		/// <summary>
		/// Parses the text with exactly the given format, in the invariant culture.
		/// </summary>
		public override IValue ToDate(IValue value, IValue formatString)
		{
			return TrinketValueObject.Create(new DateTimeTrinket(
				DateTime.ParseExact(ExpectString(value), ExpectString(formatString), CultureInfo.InvariantCulture)));
		}

		public override IValue ToUTC(IValue value)
		{
			return TrinketValueObject.Create(new DateTimeTrinket(TimeZoneInfo.ConvertTimeToUtc(
				DateTime.SpecifyKind(ExpectDate(value), DateTimeKind.Unspecified), scope.ResolutionContext.TimeZoneInfo)));
		}

		public override IValue ToLocal(IValue value)
		{
			return TrinketValueObject.Create(new DateTimeTrinket(TimeZoneInfo.ConvertTimeFromUtc(
				DateTime.SpecifyKind(ExpectDate(value), DateTimeKind.Unspecified), scope.ResolutionContext.TimeZoneInfo)));
		}

		public override IValue Ceil(IValue value)
		{
			return TrinketValueObject.Create(NumericTrinket.Create(Math.Ceiling(ExpectNumber(value))));
		}

		public override IValue Floor(IValue value)
		{
			return TrinketValueObject.Create(NumericTrinket.Create(Math.Floor(ExpectNumber(value))));
		}

		/// <summary>
		/// Banker's rounding: 2.5 gives 2 and 3.5 gives 4.
		/// </summary>
		public override IValue Round(IValue value)
		{
			return TrinketValueObject.Create(NumericTrinket.Create(Math.Round(ExpectNumber(value))));
		}

		/// <summary>
		/// Dates (and texts starting with yyyy-MM-dd) take a date format, anything else a number
		/// format. Without a culture name the current culture is used.
		/// </summary>
		public override IValue Format(IValue value, IValue formatString, IValue cultureString = null)
		{
			var trinket = ExpectTrinket(value);
			var format = ExpectString(formatString);
			var culture = cultureString == null ? CultureInfo.CurrentCulture : CultureInfo.GetCultureInfo(ExpectString(cultureString));

			if (trinket.CanConvert<DateTimeTrinket>())
				return TrinketValueObject.Create(trinket.ConvertToDateTimeTrinket().Value.ToString(format, culture));

			return TrinketValueObject.Create(ExpectNumber(value).ToString(format, culture));
		}

		public override IValue Str(IValue value)
		{
			return TrinketValueObject.Create(ExpectTrinket(value).ConvertToStringTrinket());
		}

		public override IValue Min(IValue a, IValue b)
		{
			return TrinketValueObject.Create(NumericTrinket.Create(Math.Min(ExpectNumber(a), ExpectNumber(b))));
		}

		public override IValue Max(IValue a, IValue b)
		{
			return TrinketValueObject.Create(NumericTrinket.Create(Math.Max(ExpectNumber(a), ExpectNumber(b))));
		}

		/// <summary>
		/// Calculated in double, so results outside the decimal range throw.
		/// </summary>
		public override IValue Pow(IValue a, IValue b)
		{
			return TrinketValueObject.Create(NumericTrinket.Create((decimal)Math.Pow((double)ExpectNumber(a), (double)ExpectNumber(b))));
		}

		/// <summary>
		/// True for a number or a text that parses as one; empty text and not-a-number give false.
		/// </summary>
		public override IValue IsNumber(IValue value)
		{
			return TrinketValueObject.Create(IsNumeric(ExpectTrinket(value)));
		}

		public override IValue IsNaN(IValue value)
		{
			return TrinketValueObject.Create(!IsNumeric(ExpectTrinket(value)));
		}

		/// <summary>
		/// A number from min up to, but not including, max.
		/// </summary>
		public override IValue Random(IValue min, IValue max)
		{
			var low = ExpectNumber(min);

			return TrinketValueObject.Create(NumericTrinket.Create(low + (decimal)random.NextDouble() * (ExpectNumber(max) - low)));
		}

		public override ValueTask<IValue> Filter(IValue value, CompiledExpression expression)
		{
			return FilterRows(ExpectTable(value), expression, true);
		}

		/// <summary>
		/// An empty table, or no matching row, throws.
		/// </summary>
		public override async ValueTask<IValue> First(IValue value, CompiledExpression expression = null)
		{
			var table = ExpectTable(value);

			using (var reader = await table.GetReader())
			{
				while (await reader.Read())
				{
					var row = reader.ToRecordTrinket(table.FieldNames);

					if (await Matches(row, expression))
						return TrinketValueObject.Create(row);
				}
			}

			throw new RuntimeFunctionException(expression == null
				? "First() found no elements"
				: "First() found no elements matching the condition");
		}

		public override async ValueTask<IValue> FirstOrEmpty(IValue table)
		{
			var t = ExpectTable(table);

			return TrinketValueObject.Create(await t.Provider.GetCardinality() > 0 ? await t.GetRecord(0) : EmptyRow(t));
		}

		public override async ValueTask<IValue> FirstOrDefault(IValue table, IValue defaultValue)
		{
			var t = ExpectTable(table);

			return await t.Provider.GetCardinality() > 0 ? TrinketValueObject.Create(await t.GetRecord(0)) : defaultValue;
		}

		public override async ValueTask<IValue> Last(IValue value)
		{
			var table = ExpectTable(value);
			var count = await table.Provider.GetCardinality();

			if (count == 0)
				throw new RuntimeFunctionException("Last() found no elements");

			return TrinketValueObject.Create(await table.GetRecord(count - 1));
		}

		public override async ValueTask<IValue> LastOrEmpty(IValue table)
		{
			var t = ExpectTable(table);
			var count = await t.Provider.GetCardinality();

			return TrinketValueObject.Create(count > 0 ? await t.GetRecord(count - 1) : EmptyRow(t));
		}

		public override async ValueTask<IValue> LastOrDefault(IValue table, IValue defaultValue)
		{
			var t = ExpectTable(table);
			var count = await t.Provider.GetCardinality();

			return count > 0 ? TrinketValueObject.Create(await t.GetRecord(count - 1)) : defaultValue;
		}

		/// <summary>
		/// Stops at the first matching row; an empty table gives false.
		/// </summary>
		public override async ValueTask<IValue> Any(IValue value, CompiledExpression expression = null)
		{
			var table = ExpectTable(value);

			if (expression == null)
				return TrinketValueObject.Create(await table.Provider.GetCardinality() > 0);

			using (var reader = await table.GetReader())
			{
				while (await reader.Read())
				{
					if (await Matches(reader.ToRecordTrinket(table.FieldNames), expression))
						return adapter.TrueValue;
				}
			}

			return adapter.FalseValue;
		}

		public override async ValueTask<IValue> Count(IValue value, CompiledExpression expression = null)
		{
			var table = ExpectTable(value);

			if (expression == null)
				return TrinketValueObject.Create(NumericTrinket.Create(await table.Provider.GetCardinality()));

			var count = 0;

			using (var reader = await table.GetReader())
			{
				while (await reader.Read())
				{
					if (await Matches(reader.ToRecordTrinket(table.FieldNames), expression))
						count++;
				}
			}

			return TrinketValueObject.Create(NumericTrinket.Create(count));
		}

		/// <summary>
		/// Stops at the first row that fails; an empty table gives true.
		/// </summary>
		public override async ValueTask<IValue> All(IValue value, CompiledExpression expression)
		{
			var table = ExpectTable(value);

			using (var reader = await table.GetReader())
			{
				while (await reader.Read())
				{
					if (!await Matches(reader.ToRecordTrinket(table.FieldNames), expression))
						return adapter.FalseValue;
				}
			}

			return adapter.TrueValue;
		}

		/// <summary>
		/// Every member must be a number; an empty tuple sums to 0.
		/// </summary>
		public override async ValueTask<IValue> Sum(IValue value)
		{
			decimal sum = 0;

			foreach (var member in await ExpectTuple(value).GetMembers())
				sum += member.ThrowIfNaN().DecimalValue;

			return TrinketValueObject.Create(NumericTrinket.Create(sum));
		}

		public override async ValueTask<IValue> Join(IValue value, IValue separatorString)
		{
			var separator = ExpectString(separatorString);
			var members = await ExpectTuple(value).GetMembers();

			return TrinketValueObject.Create(string.Join(separator, members.Select(m => m.ConvertToStringTrinket().Value)));
		}

		/// <summary>
		/// A row is removed when every field it shares with the record holds an equal value, so a
		/// record that shares no field removes every row.
		/// </summary>
		public override async ValueTask<IValue> Remove(IValue dataSet, IValue record)
		{
			var table = ExpectTable(dataSet);
			var toRemove = ExpectTrinket(record) as RecordTrinket ?? throw new RuntimeFunctionException("Expected a record");
			var sharedFields = table.FieldNames.Where(toRemove.ContainsKey).ToList();
			var rows = new List<Dictionary<string, Trinket>>();

			using (var reader = await table.GetReader())
			{
				while (await reader.Read())
				{
					if (!sharedFields.All(f => reader[f].Equals(toRemove[f])))
						rows.Add(reader.ToRecordTrinket(table.FieldNames).ToDictionary());
				}
			}

			return RecordTable(rows, table.FieldNames);
		}

		public override ValueTask<IValue> Remove(IValue dataSet, CompiledExpression expression)
		{
			return FilterRows(ExpectTable(dataSet), expression, false);
		}

		/// <summary>
		/// Wraps the table's provider; no rows are read here.
		/// </summary>
		public override IValue Skip(IValue dataSet, IValue count)
		{
			return TrinketValueObject.Create(ExpectTable(dataSet).Skip((int)ExpectNumber(count)));
		}

		public override IValue Take(IValue dataSet, IValue count)
		{
			return TrinketValueObject.Create(ExpectTable(dataSet).Take((int)ExpectNumber(count)));
		}

		/// <summary>
		/// Reads a lazy table (filtered, ordered, joined…) once into memory, so later uses do not
		/// compute it again.
		/// </summary>
		public override async ValueTask<IValue> Eval(IValue dataSet)
		{
			return TrinketValueObject.Create(await ExpectTable(dataSet).MakePrimaryCopy(TableTrinketFactory.StoreInMemoryFactory()));
		}

		/// <summary>
		/// Each token the JSONPath selects becomes a row (the items of a selected array each become
		/// one); every field of the prototype is read as text from the property of that name,
		/// ignoring case, and is empty when the property is missing.
		/// </summary>
		public override IValue JsonFill(IValue prototypeTable, IValue jsonData, IValue jsonPath)
		{
			var fields = ExpectTable(prototypeTable).FieldNames.ToList();
			var rows = JToken.Parse(ExpectString(jsonData)).SelectTokens(ExpectString(jsonPath))
				.SelectMany(t => t is JArray ? t.Children() : (IEnumerable<JToken>)new[] { t })
				.Select(t => fields.ToDictionary(f => f, f => (Trinket)StringTrinket.Create(
					(t as JObject)?.GetValue(f, StringComparison.OrdinalIgnoreCase)?.ToString() ?? "")))
				.ToList();

			return RecordTable(rows, fields);
		}

		/// <summary>
		/// Objects and arrays give their JSON text, other values their plain text. A path that
		/// matches nothing throws.
		/// </summary>
		public override IValue JsonGet(IValue jsonData, IValue jsonPath)
		{
			return TrinketValueObject.Create(JToken.Parse(ExpectString(jsonData)).SelectToken(ExpectString(jsonPath), true).ToString());
		}

		/// <summary>
		/// Each element the XPath selects becomes a row; every field of the prototype is read as
		/// text from the child element of that name, else from the attribute, ignoring case, and is
		/// empty when neither exists.
		/// </summary>
		public override IValue XmlFill(IValue prototypeTable, IValue xmlData, IValue xpath)
		{
			var fields = ExpectTable(prototypeTable).FieldNames.ToList();
			var rows = XDocument.Parse(ExpectString(xmlData)).XPathSelectElements(ExpectString(xpath))
				.Select(e => fields.ToDictionary(f => f, f => (Trinket)StringTrinket.Create(
					e.Elements().FirstOrDefault(c => string.Equals(c.Name.LocalName, f, StringComparison.OrdinalIgnoreCase))?.Value
					?? e.Attributes().FirstOrDefault(a => string.Equals(a.Name.LocalName, f, StringComparison.OrdinalIgnoreCase))?.Value
					?? "")))
				.ToList();

			return RecordTable(rows, fields);
		}

		/// <summary>
		/// A node set gives the text of its first node (empty when it is empty), as XPath's
		/// string() does; numbers and booleans give their invariant text.
		/// </summary>
		public override IValue XmlGet(IValue xmlData, IValue xpath)
		{
			var result = XDocument.Parse(ExpectString(xmlData)).XPathEvaluate(ExpectString(xpath));

			if (result is IEnumerable<object> nodes)
			{
				switch (nodes.FirstOrDefault())
				{
					case XElement element: return TrinketValueObject.Create(element.Value);
					case XAttribute attribute: return TrinketValueObject.Create(attribute.Value);
					case XText text: return TrinketValueObject.Create(text.Value);
					default: return TrinketValueObject.Create("");
				}
			}

			return TrinketValueObject.Create(Convert.ToString(result, CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// The first line names the columns; every field of the prototype must be one of them,
		/// ignoring case, and is filled with that column's text.
		/// </summary>
		public override IValue CsvFill(IValue prototypeTable, IValue csvData, IValue separator)
		{
			var fields = ExpectTable(prototypeTable).FieldNames.ToList();
			var delimiter = ExpectString(separator);

			if (delimiter.Length != 1)
				throw new RuntimeFunctionException("The delimiter must be exactly one character");

			var dataset = new CsvReader(delimiter[0]).Parse(ExpectString(csvData));
			var missingFields = fields
				.Where(f => !dataset.Columns.Any(c => string.Equals(c, f, StringComparison.OrdinalIgnoreCase)))
				.ToList();

			if (missingFields.Any())
				throw new RuntimeFunctionException("Missing fields from CSV: " + string.Join(", ", missingFields));

			var rows = Enumerable.Range(0, dataset.RowCount)
				.Select(i => fields.ToDictionary(f => f, f => (Trinket)StringTrinket.Create(dataset[i, f])))
				.ToList();

			return RecordTable(rows, fields);
		}

		/// <summary>
		/// Conditions and results come in pairs, followed by the fallback. Conditions are evaluated
		/// in order and only the chosen result is evaluated.
		/// </summary>
		public override async ValueTask<IValue> Decide(IEnumerable<CompiledExpression> expressions)
		{
			var list = expressions.ToList();

			for (int i = 0; i < list.Count - 1; i += 2)
			{
				if ((await list[i].Evaluate(scope, adapter)).IsTruthy)
					return await list[i + 1].Evaluate(scope, adapter);
			}

			return await list[list.Count - 1].Evaluate(scope, adapter);
		}

		/// <summary>
		/// Gives a unless it is empty text, zero, not-a-number or false; any other simple value,
		/// such as a date, counts as present.
		/// </summary>
		public override IValue IsNull(IValue a, IValue b)
		{
			var ta = ExpectTrinket(a);

			if (!(ta is SimpleTrinket) || !(ExpectTrinket(b) is SimpleTrinket))
				throw new RuntimeFunctionException("Expected simple value");

			switch (ta)
			{
				case StringTrinket text: return string.IsNullOrEmpty(text.Value) ? b : a;
				case NumericTrinket number: return number.IsNaN || number.Value == 0 ? b : a;
				case BooleanTrinket boolean: return boolean.Value ? a : b;
				default: return a;
			}
		}

		/// <summary>
		/// A tuple of count whole numbers starting at from; both are truncated.
		/// </summary>
		public override IValue Range(IValue from, IValue count)
		{
			IEnumerable<Trinket> members = Enumerable.Range((int)ExpectNumber(from), (int)ExpectNumber(count))
				.Select(i => (Trinket)NumericTrinket.Create(i))
				.ToList();

			return TrinketValueObject.Create(new TupleTrinket(() => Task.FromResult(members)));
		}

		/// <summary>
		/// An HTML colour such as "#FF8000"; each part is truncated and must lie in 0…255.
		/// </summary>
		public override IValue Rgb(IValue red, IValue green, IValue blue)
		{
			var parts = new[] { red, green, blue }.Select(p => (int)ExpectNumber(p)).ToList();

			if (parts.Any(p => p < 0 || p > 255))
				throw new RuntimeFunctionException("RGB() takes values from 0 to 255");

			return TrinketValueObject.Create("#" + string.Concat(parts.Select(p => p.ToString("X2"))));
		}

		/// <summary>
		/// Waits a random number of milliseconds from min up to, but not including, max.
		/// </summary>
		public override async Task<IValue> Sleep(IValue min, IValue max)
		{
			await Task.Delay(random.NextInt((int)ExpectNumber(min), (int)ExpectNumber(max)));

			return adapter.TrueValue;
		}

		/// <summary>
		/// An empty table with the columns of the type, table or record; anything else is
		/// undefined.
		/// </summary>
		public override IValue Empty(IValue typeOrTable)
		{
			if (typeOrTable is TypeValue type)
				return TrinketValueObject.Create(TableTrinket.Empty(type.ComplexContents.Members.Keys));

			switch ((typeOrTable as TrinketValueObject)?.Trinket)
			{
				case TableTrinket table: return TrinketValueObject.Create(TableTrinket.Empty(table.FieldNames));
				case RecordTrinket record: return TrinketValueObject.Create(TableTrinket.Empty(record.Keys));
				default: return new UndefinedValue();
			}
		}

		/// <summary>
		/// A record of the type with empty fields, overwritten by the type's default values, which
		/// are evaluated in this library's scope; anything but a type is undefined.
		/// </summary>
		public override async ValueTask<IValue> Default(IValue type)
		{
			if (type is TypeValue typeValue)
				return TrinketValueObject.Create(await new RecordVariable("_", typeValue.ComplexContents).ToEmptyTrinket(scope));

			return new UndefinedValue();
		}
	}
}
