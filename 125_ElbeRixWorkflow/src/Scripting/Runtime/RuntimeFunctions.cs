/*
 * Implements the script language's built-in functions over trinket values. Each function unwraps
 * its IValue arguments through ExpectTrinket into typed trinkets, converting them when
 * TrinketConvert allows it. It then computes with ordinary .NET string, math, regex, JSON, XML and
 * encoding calls and wraps the answer in a new TrinketValueObject. Record-set functions open the
 * set's reader and build a per-row scope whose parent is the constructor's scope. They evaluate
 * the compiled expression on each row, passing this instance and the adapter so that nested calls
 * reach these same functions. Their results are new record sets built from the kept or produced
 * rows and a list of field names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using ElbeRix.Connector.Contracts;
using ElbeRix.Connector.Data;
using ElbeRix.Workflow.Scripting.Compilation;
using ElbeRix.Workflow.Scripting.Runtime.Util;
using System.Xml.XPath;
using System.Xml.Linq;
using System.IO;

namespace ElbeRix.Workflow.Scripting.Runtime
{
	/// <summary>
	/// Built-in functions of the script language, bound to one enclosing scope and literal adapter.
	/// Both are shared by every expression these functions evaluate.
	/// </summary>
	class RuntimeFunctions : Functions
	{
		/// <summary>
		/// Raised for script-level failures such as FIRST finding no row or CSV data lacking
		/// fields. It carries only a message.
		/// </summary>
		class RuntimeFunctionException : Exception
		{
			public RuntimeFunctionException (string message) : base (message)
			{
			}
		}

		/// <summary>
		/// Parent scope for every per-row scope, and the scope Decide evaluates its branches in.
		/// Names not found on the current row resolve through it.
		/// </summary>
		private IExpressionScope scope;
		/// <summary>
		/// Handed unchanged to each CompiledExpression.Evaluate call.
		/// </summary>
		private ILiteralAdapter adapter;

		public RuntimeFunctions (IExpressionScope scope, ILiteralAdapter adapter)
		{
			this.scope = scope;
			this.adapter = adapter;
		}

		/// <summary>
		/// Builds the type name used in error messages. For example, StringTrinket becomes
		/// "string", and a name without "Trinket" is returned unchanged.
		/// </summary>
		private static string GetTrinketTypeName<T>() where T : Trinket
		{
			var type = typeof(T);
			if (type.Name.EndsWith("Trinket"))
				return type.Name.Substring(0, type.Name.IndexOf("Trinket")).ToLower();
			else
				return type.Name;
		}

		/// <summary>
		/// Central argument check for nearly every function. Null throws ArgumentNullException and
		/// UndefinedValue throws ArgumentException. A trinket already of type T is returned as is,
		/// one TrinketConvert can convert is converted, and any other trinket throws naming the
		/// expected type.
		/// </summary>
		private T ExpectTrinket<T> (IValue value) where T : Trinket
		{
			if (value == null)
				throw new ArgumentNullException("value");

			if (value is UndefinedValue)
				throw new ArgumentException("Value is undefined.");

			var primaryTrinket = (value as TrinketValueObject).Trinket;
			if (primaryTrinket is T)
				return primaryTrinket as T;
			else if (TrinketConvert.CanConvert<T>(primaryTrinket))
				return TrinketConvert.Convert<T>(primaryTrinket);
			else
				throw new Exception(String.Format("Expected a '{0}' or a type convertible to it",
				                                  GetTrinketTypeName<T>()));
		}

		public override IValue Upper (IValue value)
		{
			return new TrinketValueObject (
				new StringTrinket (
					ExpectTrinket<StringTrinket>(value).Value.ToUpper()));
		}

		public override IValue Lower (IValue value)
		{
			return new TrinketValueObject (
				new StringTrinket (
					ExpectTrinket<StringTrinket>(value).Value.ToLower()));
		}

		/// <summary>
		/// Plain substring replacement of every occurrence, with no pattern syntax; for example
		/// "a.b.c" with "." to "-" gives "a-b-c".
		/// </summary>
		public override IValue Replace (IValue value, IValue from, IValue to)
		{
			var val = ExpectTrinket<StringTrinket>(value).Value;
			var f = ExpectTrinket<StringTrinket>(from).Value;
			var t = ExpectTrinket<StringTrinket>(to).Value;
			return new TrinketValueObject (
				new StringTrinket (val.Replace(f, t)));
		}

		/// <summary>
		/// The pattern string is used as a .NET regular expression. The result is true when it
		/// matches anywhere in the input, not only the whole string.
		/// </summary>
		public override IValue RegexMatch (IValue input, IValue pattern)
		{
			var inputStr = ExpectTrinket<StringTrinket>(input).Value;
			var regex = ExpectTrinket<StringTrinket>(pattern).Value;
			return new TrinketValueObject (
				new BooleanTrinket (Regex.IsMatch (inputStr, regex)));
		}

		/// <summary>
		/// The replacement may use .NET substitutions such as $1 for captured groups.
		/// </summary>
		public override IValue RegexReplace (IValue input, IValue pattern, IValue replacement)
		{
			var inputStr = ExpectTrinket<StringTrinket>(input).Value;
			var regex = ExpectTrinket<StringTrinket>(pattern).Value;
			var replacementStr = ExpectTrinket<StringTrinket>(replacement).Value;
			return new TrinketValueObject (
				new StringTrinket (Regex.Replace (inputStr, regex, replacementStr)));
		}

		/// <summary>
		/// Returns a one-column record set whose column is named "value", one row per piece.
		/// </summary>
		public override IValue Split (IValue input, IValue delimiter)
		{
			var inputStr = ExpectTrinket<StringTrinket>(input).Value;
			var delimiterStr = ExpectTrinket<StringTrinket>(delimiter).Value;
			// StringSplitOptions.None keeps empty pieces, so "a,,b" split on "," yields three
			// rows: "a", "", "b".
			var items = inputStr.Split (new string[] { delimiterStr }, StringSplitOptions.None)
						.Select(x => new Dictionary<string, Trinket> { { "value", new StringTrinket(x) }}).ToList();

			return new TrinketValueObject (
				new RecordSetTrinket (
					new RecordSetContract (new [] { "value" }),
					new RecordSetTrinket.SerializableRecordSetTrinketProvider (
						items, new [] { "value" })));
		}
		
		public override IValue Guid()
		{
			return new TrinketValueObject (
				new StringTrinket (
					System.Guid.NewGuid().ToString()));
		}

		/// <summary>
		/// The number is truncated to an int and used as a UTF-16 code unit, so 65 gives "A".
		/// </summary>
		public override IValue Chr (IValue value)
		{
			var code = ExpectTrinket<NumericTrinket>(value).Value;
			var charStr = new string((char)(int)code, 1);
			return new TrinketValueObject (
				new StringTrinket (charStr));
		}

		/// <summary>
		/// Left and Right clamp the count to the string length, so asking for too many characters
		/// returns the whole string.
		/// </summary>
		public override IValue Left (IValue value, IValue count)
		{
			var n = (int)ExpectTrinket<NumericTrinket>(count).Value;
			var str = ExpectTrinket<StringTrinket>(value).Value;
			var substr = str.Substring (0, Math.Min (n, str.Length));
			return new TrinketValueObject (
				new StringTrinket (substr));
		}

		public override IValue Right (IValue value, IValue count)
		{
			var n = (int)ExpectTrinket<NumericTrinket>(count).Value;
			var str = ExpectTrinket<StringTrinket>(value).Value;
			// Right("abcdef", 2) computes Substring(6 - 2) and gives "ef". Right("ab", 5) computes
			// Substring(0) and gives "ab".
			var substr = str.Substring (str.Length - Math.Min (n, str.Length));
			return new TrinketValueObject (
				new StringTrinket (substr));
		}

		public override IValue Mid (IValue value, IValue start, IValue count)
		{
			// Start is zero-based. Start plus count must lie within the string, or Substring
			// throws.
			var s = (int)ExpectTrinket<NumericTrinket>(start).Value;
			var c = (int)ExpectTrinket<NumericTrinket>(count).Value;
			var str = ExpectTrinket<StringTrinket>(value).Value;
			var substr = str.Substring (s, c);
			return new TrinketValueObject (
				new StringTrinket (substr));
		}

		public override IValue Instr (IValue value, IValue search)
		{
			var str = ExpectTrinket<StringTrinket>(value).Value;
			var searchStr = ExpectTrinket<StringTrinket>(search).Value;
			// The result is the zero-based position, or -1 when absent. String.IndexOf(string)
			// compares with the current culture, and an empty search string gives 0.
			var index = str.IndexOf (searchStr);
			return new TrinketValueObject (
				new NumericTrinket (index));
		}

		public override IValue Len (IValue value)
		{
			var str = ExpectTrinket<StringTrinket>(value).Value;
			return new TrinketValueObject (
				new NumericTrinket (str.Length));
		}

		public override IValue Trim (IValue value)
		{
			return new TrinketValueObject(new StringTrinket(ExpectTrinket<StringTrinket>(value).Value.Trim()));
		}

		/// <summary>
		/// Val, Date and Str only coerce: they return the argument converted to the target trinket
		/// type by ExpectTrinket, and fail as it does when no conversion exists.
		/// </summary>
		public override IValue Val (IValue value)
		{
			return new TrinketValueObject(ExpectTrinket<NumericTrinket>(value));
		}

		public override IValue Now ()
		{
			// Uses local machine time, not UTC.
			return new TrinketValueObject(new DateTimeTrinket(DateTime.Now));
		}

		public override IValue Date (IValue value)
		{
			return new TrinketValueObject(ExpectTrinket<DateTimeTrinket>(value));
		}

		public override IValue Ceil (IValue value)
		{
			var val = ExpectTrinket<NumericTrinket>(value).Value;
			var ceil = Math.Ceiling (val);
			return new TrinketValueObject(new NumericTrinket (ceil));
		}

		public override IValue Floor (IValue value)
		{
			var val = ExpectTrinket<NumericTrinket>(value).Value;
			var floor = Math.Floor (val);
			return new TrinketValueObject(new NumericTrinket (floor));
		}

		public override IValue Round (IValue value)
		{
			var val = ExpectTrinket<NumericTrinket>(value).Value;
			// Math.Round on a decimal rounds half to even, so 2.5 gives 2 and 3.5 gives 4.
			var floor = Math.Round (val);
			return new TrinketValueObject(new NumericTrinket (floor));
		}

		public override IValue Format (IValue value, IValue formatString)
		{
			var val = ExpectTrinket<NumericTrinket>(value).Value;
			var format = ExpectTrinket<StringTrinket>(formatString).Value;
			// Formats the decimal with a .NET numeric format string in the current culture, so
			// "0.00" applied to 3.14159 gives "3.14".
			return new TrinketValueObject(new StringTrinket (val.ToString (format)));
		}

		public override IValue Str (IValue value)
		{
			return new TrinketValueObject(ExpectTrinket<StringTrinket>(value));
		}

		public override IValue Min (IValue a, IValue b)
		{
			var n1 = ExpectTrinket<NumericTrinket>(a).Value;
			var n2 = ExpectTrinket<NumericTrinket>(b).Value;
			return new TrinketValueObject(new NumericTrinket (Math.Min (n1, n2)));
		}

		public override IValue Max (IValue a, IValue b)
		{
			var n1 = ExpectTrinket<NumericTrinket>(a).Value;
			var n2 = ExpectTrinket<NumericTrinket>(b).Value;
			return new TrinketValueObject(new NumericTrinket (Math.Max (n1, n2)));
		}

		public override IValue Pow (IValue a, IValue b)
		{
			var n1 = ExpectTrinket<NumericTrinket>(a).Value;
			var n2 = ExpectTrinket<NumericTrinket>(b).Value;
			// Computed in double and cast back to decimal. A result beyond decimal's range makes
			// the cast throw OverflowException.
			return new TrinketValueObject(new NumericTrinket ((decimal)Math.Pow ((double)n1, (double)n2)));
		}

		/// <summary>
		/// Keeps the rows for which the expression is true. While a row is current, the expression
		/// reads its fields through localScope, and its result must convert to a boolean.
		/// </summary>
		public override IValue Filter (IValue value, CompiledExpression expression)
		{
			var val = ExpectTrinket<RecordSetTrinket>(value);
			using (var reader = val.GetReader())
			{
				var localScope = new RecordSetTrinketReaderScope (
					val.Contract, reader, scope, null);
				var rows = reader.AsRowEnumerable ()
					.Where ((x) => TrinketConvert.Convert<BooleanTrinket>(
						((TrinketValueObject)expression.Evaluate (localScope, this, adapter)).Trinket).Value);
				return new TrinketValueObject (
					new RecordSetTrinket (
						val.Contract,
						new RecordSetTrinket.SerializableRecordSetTrinketProvider (
							val.Contract.FieldNames, rows)));
			}
		}

		/// <summary>
		/// A single record is mapped to one record. Anything else is treated as a record set and
		/// mapped row by row.
		/// </summary>
		public override IValue Map (IValue value, CompiledExpression expression)
		{
			var ts = ((TrinketValueObject)value).Trinket;
			if (ts is RecordTrinket)
				return MapRecord ((RecordTrinket)ts, expression);
			else
				return MapRecordSet ((RecordSetTrinket)ts, expression);
		}

		/// <summary>
		/// Evaluates the expression once per row and stores each resulting record's fields as a
		/// dictionary.
		/// </summary>
		private IValue MapRecordSet(RecordSetTrinket rs, CompiledExpression expression)
		{
			var rows = new List<Dictionary<string, Trinket>>();

			// build the output rows
			IEnumerable<string> fields;
			using (var reader = rs.GetReader()) {
				var localScope = new RecordSetTrinketReaderScope (
					                 rs.Contract, reader, scope, null);
				// Each result must convert to a RecordTrinket. Rows may therefore carry fields
				// beyond those named in the literal, but the output contract lists only the
				// literal's fields.
				while (reader.Read()) {
					var result = TrinketConvert.Convert<RecordTrinket>(
						             ((TrinketValueObject)expression.Evaluate (localScope, this, adapter)).Trinket);
					rows.Add(result.Keys.ToDictionary(
						f => f,
						f => result[f]));
				}
			}

			// create the output RecordSet from the output columns
			// (this is done because we lose the order of columns in a dictionary)
			var resultExpr = expression.ExpressionNode.ChildNodes.First () as RecordLiteralNode;
			// Column names and their order come from the record literal that is the expression's
			// first child node, so the expression must be a record literal.
			if (resultExpr == null)
				throw new NotImplementedException ("You've hit upon a workaround in the Map() function.");
			fields = resultExpr.Fields.Select(f => f.Name);

			return new TrinketValueObject (
				new RecordSetTrinket (
					new RecordSetContract (fields),
					new RecordSetTrinket.SerializableRecordSetTrinketProvider (rows, fields)));
		}

		/// <summary>
		/// Evaluates the expression once, with the record's fields in scope, and returns the
		/// converted record.
		/// </summary>
		private IValue MapRecord (RecordTrinket trinket, CompiledExpression expression)
		{
			var localScope = new RecordTrinketScope (trinket, scope, null);
			var result = TrinketConvert.Convert<RecordTrinket> (((TrinketValueObject)expression.Evaluate (localScope, this, adapter)).Trinket);
			return new TrinketValueObject (result);
		}

		/// <summary>
		/// Returns the first row, as a record, for which the optional condition is true. When no
		/// condition is given it returns simply the first row.
		/// </summary>
		public override IValue First (IValue value, CompiledExpression expression = null)
		{
			var val = ExpectTrinket<RecordSetTrinket>(value);
			using (var reader = val.GetReader())
			{
				var localScope = new RecordSetTrinketReaderScope (
					val.Contract, reader, scope, null);
				while (reader.Read ()) {
					var match = true;
					if (expression != null) {
						match = TrinketConvert.Convert<BooleanTrinket>(
							(expression.Evaluate (localScope, this, adapter) as TrinketValueObject).Trinket).Value;
					}
					if (match) {
						return new TrinketValueObject (reader.ToRecordTrinket (val.Contract));
					}
				}
				// An empty set, or no matching row, is an error rather than a null result. The
				// message includes the expression's text.
				if (expression != null)
					throw new RuntimeFunctionException ("FIRST() function found no elements matching " + expression);
				else
					throw new RuntimeFunctionException ("FIRST() function found no elements");
			}
		}

		/// <summary>
		/// Stops at the first row that satisfies the condition. Without a condition, any row at all
		/// makes it true, and an empty set gives false.
		/// </summary>
		public override IValue Any (IValue value, CompiledExpression expression = null)
		{
			var val = ExpectTrinket<RecordSetTrinket>(value);
			using (var reader = val.GetReader()) {
				var localScope = new RecordSetTrinketReaderScope (
					                 val.Contract, reader, scope, null);
				while (reader.Read ()) {
					if (expression != null) {
						var matched = TrinketConvert.Convert<BooleanTrinket>(
							              (expression.Evaluate (localScope, this, adapter) as TrinketValueObject)
							              .Trinket).Value;
						if (matched)
							return new TrinketValueObject (new BooleanTrinket (true));
					} else {
						return new TrinketValueObject (new BooleanTrinket (true));
					}
				}
				return new TrinketValueObject (new BooleanTrinket (false));
			}
		}

		/// <summary>
		/// Without a condition, every row is counted. With one, only rows whose condition is true
		/// are counted.
		/// </summary>
		public override IValue Count (IValue value, CompiledExpression expression = null)
		{
			var val = ExpectTrinket<RecordSetTrinket>(value);
			var count = 0;
			using (var reader = val.GetReader()) {
				var localScope = new RecordSetTrinketReaderScope (
					                 val.Contract, reader, scope, null);
				while (reader.Read ()) {
					if (expression != null) {
						var shouldCount = TrinketConvert.Convert<BooleanTrinket>(
							                  (expression.Evaluate (localScope, this, adapter) as TrinketValueObject)
						                  .Trinket).Value;
						if (shouldCount)
							count++;
					} else {
						count++;
					}
				}
				return new TrinketValueObject (new NumericTrinket (count));
			}
		}

		/// <summary>
		/// Returns false at the first row whose condition fails, so an empty set yields true.
		/// Unlike First, Any and Count, the condition is required here.
		/// </summary>
		public override IValue All (IValue value, CompiledExpression expression)
		{
			var val = ExpectTrinket<RecordSetTrinket>(value);
			using (var reader = val.GetReader()) {
				var localScope = new RecordSetTrinketReaderScope (val.Contract, reader, scope, null);
				while (reader.Read ()) {
					var match = 
						TrinketConvert.Convert<BooleanTrinket>(
							(expression.Evaluate (localScope, this, adapter) as TrinketValueObject).Trinket).Value;
					if (!match)
						return new TrinketValueObject (new BooleanTrinket (false));
				}
				return new TrinketValueObject (new BooleanTrinket (true));
			}
		}

		/// <summary>
		/// The members of a tuple are each converted to numeric and added, so an empty tuple sums
		/// to 0.
		/// </summary>
		public override IValue Sum (IValue value)
		{
			var val = ExpectTrinket<TupleTrinket>(value);
			decimal sum = 0;
			foreach (var member in val.Members) {
				var tNumeric = TrinketConvert.Convert<NumericTrinket>(member);
				sum += tNumeric.Value;
			}
			return new TrinketValueObject (new NumericTrinket (sum));
		}

		/// <summary>
		/// The separator goes only between members, so ("a","b","c") with "-" gives "a-b-c", and an
		/// empty tuple gives "".
		/// </summary>
		public override IValue Join (IValue value, IValue separatorString)
		{
			var separator = ExpectTrinket<StringTrinket>(separatorString).Value;
			var val = ExpectTrinket<TupleTrinket>(value);

			var sb = new StringBuilder ();
			var first = true;
			foreach (var member in val.Members) {
				var tString = TrinketConvert.Convert<StringTrinket>(member);
				if (!first)
					sb.Append (separator);
				first = false;
				sb.Append (tString.Value);
			}
			return new TrinketValueObject (new StringTrinket (sb.ToString ()));
		}

		/// <summary>
		/// The inverse of Filter: it keeps the rows for which the expression is false.
		/// </summary>
		public override IValue Remove (IValue dataSet, CompiledExpression expression)
		{

			var val = ExpectTrinket<RecordSetTrinket> (dataSet);
			using (var reader = val.GetReader ()) {
				var localScope = new RecordSetTrinketReaderScope (
					val.Contract, reader, scope, null);
				var filtered =
					from x in reader.AsRowEnumerable ()
					where !(TrinketConvert.Convert<BooleanTrinket>(
						((TrinketValueObject)expression.Evaluate (localScope, this, adapter)).Trinket).Value)
					select x;

				return new TrinketValueObject (
					new RecordSetTrinket (
						val.Contract,
						new RecordSetTrinket.SerializableRecordSetTrinketProvider (
							val.Contract.FieldNames, filtered)));
			}
		}

		/// <summary>
		/// Removes every row whose values equal the record's values on the fields both share.
		/// Fields of the record that the set lacks are ignored.
		/// </summary>
		public override IValue Remove (IValue dataSet, IValue record)
		{
			var val = ExpectTrinket<RecordSetTrinket> (dataSet);
			var toRemove = ExpectTrinket<RecordTrinket> (record);

			// Pairs each contract field with its column index, keeping only those named in the
			// record. For example, record {id: 3} against fields (name, id) yields id at index 1.
			var comparisonFields =
				from f in
					val.Contract.FieldNames.Select ((f, i) => new {Field = f, Index = i})
				where toRemove.Keys.Contains (f.Field)
				select f;

			using (var reader = val.GetReader ()) {
				var localScope = new RecordSetTrinketReaderScope (
					val.Contract, reader, scope, null);
				// A row is dropped when all compared cells equal the record's trinkets. If the
				// record shares no field with the set, All over no fields is true and every row is
				// removed.
				var removed = (
					from x in reader.AsRowEnumerable ()
					where !comparisonFields.All (
						f => reader.Trinkets.ElementAt (f.Index).Equals (toRemove [f.Field]))
					select x);

				return new TrinketValueObject (
					new RecordSetTrinket (
						val.Contract,
						new RecordSetTrinket.SerializableRecordSetTrinketProvider (
							val.Contract.FieldNames, removed)));
			}
		}
		
		/// <summary>
		/// Arguments alternate condition and result, with an optional trailing else. With (c1, r1,
		/// c2, r2, e), c1 and c2 both false, the loop reaches i = 4, the last index, and evaluates
		/// e.
		/// </summary>
		public override IValue Decide (IEnumerable<CompiledExpression> expressions)
		{
			
			var exprs = expressions.ToList();
			for (int i = 0; i < exprs.Count; i+=2) {
				if (i == exprs.Count-1) // this is the "else" expression
					return exprs [i].Evaluate (scope, this, adapter);

				var condition = exprs [i].Evaluate (scope, this, adapter);
				// Each condition must be a boolean or convertible to one. Only the chosen result
				// expression is evaluated.
				if (ExpectTrinket<BooleanTrinket> (condition).Value) {
					return exprs [i + 1].Evaluate (scope, this, adapter);
				}
			}
			// Reached only when the count is even and no condition held, so the last pair's result
			// is returned.
			return exprs [exprs.Count - 1].Evaluate (scope, this, adapter);
		}

		/// <summary>
		/// Returns a unless it is "empty": null or empty string, numeric zero, or false. Other
		/// simple trinket kinds always return a, and both arguments must be simple trinkets.
		/// </summary>
		public override IValue IsNull (IValue a, IValue b)
		{
			var ta = ((TrinketValueObject)a).Trinket;
			var tb = ((TrinketValueObject)b).Trinket;
			
			if (!(ta is SimpleTrinket))
				throw new Exception ("Expected simple value");
			
			if (!(tb is SimpleTrinket))
				throw new Exception ("Expected simple value");
			
			if (ta is StringTrinket) {
				if (!string.IsNullOrEmpty ((ta as StringTrinket).Value))
					return a;
				else
					return b;
			}
			if (ta is NumericTrinket) {
				if ((ta as NumericTrinket).Value != 0)
					return a;
				else
					return b;
			}
			if (ta is BooleanTrinket) {
				if ((ta as BooleanTrinket).Value)
					return a;
				else
					return b;
			}

			return a;
		}

		public override IValue JsonGet (IValue jsonData, IValue jsonPath)
		{
			var data = ExpectTrinket<StringTrinket>(jsonData).Value;
			var path = ExpectTrinket<StringTrinket>(jsonPath).Value;

			var obj = JToken.Parse (data);
			// Passing true makes Json.NET throw when the path matches nothing. SelectToken also
			// throws when the path matches several tokens.
			var result = obj.SelectToken (path, true);

			// JToken.ToString gives a scalar's text without quotes, and objects or arrays as
			// indented JSON.
			return new TrinketValueObject (new StringTrinket (result.ToString ()));
		}

		public override IValue XmlGet (IValue xmlData, IValue xpath)
		{
			var xml = ExpectTrinket<StringTrinket>(xmlData).Value;
			var xp = ExpectTrinket<StringTrinket>(xpath).Value;

			var document = XDocument.Parse (xml, LoadOptions.None);
			// XPathEvaluate can return a bool, a number, a string or a node sequence. A node
			// sequence is turned into the concatenated text of its nodes.
			var result = document.XPathEvaluate (xp);
			var nodes = result as IEnumerable<object>;
			if (nodes != null)
				result = string.Concat (nodes.Select (n => n is XElement ? ((XElement)n).Value : n is XAttribute ? ((XAttribute)n).Value : n is XText ? ((XText)n).Value : n.ToString ()));
			
			return new TrinketValueObject(new StringTrinket (result.ToString ()));
		}
		
		/// <summary>
		/// Each token the JSONPath selects becomes a row (the items of a selected array each
		/// become one); every field of the prototype is read as text from the property of that
		/// name, ignoring case, and is empty when the property is missing.
		/// </summary>
		public override IValue JsonFill (IValue prototypeTable, IValue jsonData, IValue jsonPath)
		{
			// The prototype record set supplies only its field names; its rows are ignored.
			var table = ExpectTrinket<RecordSetTrinket>(prototypeTable);
			var data = ExpectTrinket<StringTrinket>(jsonData).Value;
			var path = ExpectTrinket<StringTrinket>(jsonPath).Value;

			// Tokens that are not JSON objects still produce a row, with every field empty.
			var rows = JToken.Parse (data).SelectTokens (path)
				.SelectMany (t => t is JArray ? t.Children () : (IEnumerable<JToken>)new[] { t })
				.Select (t => table.Contract.FieldNames.ToDictionary (f => f, f => (Trinket)new StringTrinket (
					(t as JObject)?.GetValue (f, StringComparison.OrdinalIgnoreCase)?.ToString () ?? "")))
				.ToList ();

			return new TrinketValueObject (
				new RecordSetTrinket (
					new RecordSetContract(table.Contract.FieldNames),
					new RecordSetTrinket.SerializableRecordSetTrinketProvider(rows, table.Contract.FieldNames)));
		}

		/// <summary>
		/// Each element the XPath selects becomes a row; every field of the prototype is read as
		/// text from the child element of that name, else from the attribute, ignoring case, and is
		/// empty when neither exists.
		/// </summary>
		public override IValue XmlFill (IValue prototypeTable, IValue xmlData, IValue xpath)
		{
			// Only the prototype's field names are used, as in JsonFill.
			var table = ExpectTrinket<RecordSetTrinket>(prototypeTable);
			var xml = ExpectTrinket<StringTrinket>(xmlData).Value;
			var xp = ExpectTrinket<StringTrinket>(xpath).Value;

			var rows = XDocument.Parse (xml, LoadOptions.None).XPathSelectElements (xp)
				.Select (e => table.Contract.FieldNames.ToDictionary (f => f, f => (Trinket)new StringTrinket (
					e.Elements ().FirstOrDefault (c => string.Equals (c.Name.LocalName, f, StringComparison.OrdinalIgnoreCase))?.Value
					?? e.Attributes ().FirstOrDefault (a => string.Equals (a.Name.LocalName, f, StringComparison.OrdinalIgnoreCase))?.Value
					?? "")))
				.ToList ();

			return new TrinketValueObject (
				new RecordSetTrinket (
					new RecordSetContract(table.Contract.FieldNames),
					new RecordSetTrinket.SerializableRecordSetTrinketProvider(rows, table.Contract.FieldNames)));
		}

		/// <summary>
		/// Converts delimited text into a record set with the prototype's fields, each cell held as
		/// a string.
		/// </summary>
		public override IValue CsvFill (IValue prototypeTable, IValue csvData, IValue delimiter)
		{
			var table = ExpectTrinket<RecordSetTrinket>(prototypeTable);
			var data = ExpectTrinket<StringTrinket>(csvData).Value;
			var delim = ExpectTrinket<StringTrinket>(delimiter).Value;
			
			// CsvReader takes a single char, so "," is accepted and ";;" or "" are rejected.
			if (delim.Length != 1)
				throw new RuntimeFunctionException ("The delimiter must be exactly one character");
			
			var csv = new CsvReader (delim [0]);
			var dataset = csv.Parse (data);
			// Header names are matched to the prototype's fields ignoring case. CSV columns the
			// prototype does not list are dropped.
			var missingFields =
				from f in table.Contract.FieldNames
				where !dataset.Columns.Any (c => String.Equals (c, f, StringComparison.OrdinalIgnoreCase))
				select f;
			
			// Every missing field is reported at once, joined by ", ".
			if (missingFields.Any ())
				throw new RuntimeFunctionException ("Missing fields from CSV: " + missingFields.Aggregate ((sum, next) => sum + ", " + next));
			
			// Each data row becomes a dictionary keyed by the prototype's field names, read cell
			// by cell through dataset[row, field].
			var rows = Enumerable.Range (0, dataset.RowCount)
				.Select (i => table.Contract.FieldNames.ToDictionary (c => c, c => new StringTrinket (dataset [i, c]) as Trinket))
				.ToList ();
			return new TrinketValueObject (
				new RecordSetTrinket (
					new RecordSetContract(table.Contract.FieldNames), 
					new RecordSetTrinket.SerializableRecordSetTrinketProvider(rows, table.Contract.FieldNames)));
		}
		
		/// <summary>
		/// The numeric argument is a code page identifier passed to Encoding.GetEncoding, for
		/// example 65001 for UTF-8. The encoded bytes are held in memory.
		/// </summary>
		public override IValue EncodeText (IValue text, IValue encoding)
		{
			// Convert.ToInt32 on a decimal rounds to the nearest integer rather than truncating.
			var intEncoding = Convert.ToInt32 (ExpectTrinket<NumericTrinket>(encoding).Value);

			var str = ExpectTrinket<StringTrinket>(text).Value;
			
			return new TrinketValueObject (new BufferedBinaryStreamTrinket(
				System.Text.Encoding.GetEncoding (intEncoding).GetBytes (str)));
		}

		public override IValue DecodeText (IValue data, IValue encoding)
		{
			var intEncoding = Convert.ToInt32 (ExpectTrinket<NumericTrinket>(encoding).Value);
			var binaryStream = ExpectTrinket<BinaryStreamTrinket>(data);
			var enc = System.Text.Encoding.GetEncoding (intEncoding);
			
			using (var s = binaryStream.GetStream()) {
				// This StreamReader constructor also detects a byte order mark, so a BOM in the
				// data takes precedence over the given encoding.
				using (var sr = new StreamReader (s, enc)) {
					return new TrinketValueObject (new StringTrinket (sr.ReadToEnd ()));
				}
			}
		}

		/// <summary>
		/// Builds a tuple of consecutive integers, so Range(3, 4) gives (3, 4, 5, 6).
		/// </summary>
		public override IValue Range (IValue from, IValue count)
		{
			// Both arguments are truncated toward zero, so 2.9 becomes 2. A negative count makes
			// Enumerable.Range throw.
			var intFrom = (int)ExpectTrinket<NumericTrinket>(from).Value;
			var intCount = (int)ExpectTrinket<NumericTrinket>(count).Value;

			return new TrinketValueObject(new TupleTrinket() { 
				Members = Enumerable.Range(intFrom, intCount).Select(i => (Trinket)new NumericTrinket(i)).ToList()
			});
		}
	}
}
