using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;

namespace ElbeRix.Flow.Engine.Scripting.Runtime
{
	/// <summary>
	/// Turns script literals into trinket values at runtime, and reduced simple values back into
	/// literal nodes for translation.
	/// </summary>
	internal class TrinketLiteralAdapter : ILiteralAdapter, IReverseLiteralAdapter, IValueAdapter<Trinket>
	{
		public static TrinketLiteralAdapter Instance { get; } = new TrinketLiteralAdapter();

		/// <summary>
		/// The shared boolean values; void extern functions return trueValue as well.
		/// </summary>
		internal static readonly TrinketValueObject trueValue = TrinketValueObject.TrueBooleanTrinketValueObject;
		internal static readonly TrinketValueObject falseValue = TrinketValueObject.FalseBooleanTrinketValueObject;

		public IValue TrueValue => trueValue;

		public IValue FalseValue => falseValue;

		public IValue ConvertNumber(decimal value)
		{
			return TrinketValueObject.Create(NumericTrinket.Create(value));
		}

		public IValue ConvertString(string value)
		{
			return TrinketValueObject.Create(value);
		}

		/// <summary>
		/// Every field value must be a trinket value; anything else fails with "Expected a value".
		/// </summary>
		public IValue ConvertRecord(Dictionary<string, IValue> dictionary)
		{
			return TrinketValueObject.Create(new RecordTrinket(dictionary.ToDictionary(p => p.Key, p => p.Value.AsTrinket().Trinket)));
		}

		public IValue ConvertNilRecord(IComplexContents type)
		{
			return TrinketValueObject.Create(NilRecordTrinket.Instance);
		}

		public IValue ConvertEmptyTable(IEnumerable<string> fields)
		{
			return TrinketValueObject.Create(TableTrinket.Empty(fields));
		}

		/// <summary>
		/// Members that are not trinket values, such as undefined values, are dropped. The members
		/// are copied now, so the tuple does not depend on the given sequence later.
		/// </summary>
		public IValue ConvertTuple(IEnumerable<IValue> members)
		{
			IEnumerable<Trinket> trinkets = members.OfType<TrinketValueObject>().Select(m => m.Trinket).ToList();

			return TrinketValueObject.Create(new TupleTrinket(() => Task.FromResult(trinkets)));
		}

		/// <summary>
		/// Nothing is an empty string, not a nil record.
		/// </summary>
		public IValue ConvertNothing()
		{
			return TrinketValueObject.EmptyStringTrinketValueObject;
		}

		/// <summary>
		/// Numbers, texts, booleans and dates become literal nodes (a date as its
		/// "yyyy-MM-dd HH:mm:ss" text); records, tables, tuples, binaries and not-a-number give the
		/// fallback.
		/// </summary>
		public OperandNode CreateNode(IValue value, OperandNode fallback)
		{
			switch ((value as TrinketValueObject)?.Trinket)
			{
				case NumericTrinket number when !number.IsNaN:
					return new NumericLiteralNode(number.DecimalValue.ToString(CultureInfo.InvariantCulture));
				case BooleanTrinket boolean:
					return new SymbolNode(boolean.Value ? "true" : "false");
				case StringTrinket text:
					return new StringLiteralNode(text.Value);
				case DateTimeTrinket date:
					return new StringLiteralNode(date.ConvertToStringTrinket().Value);
				default:
					return fallback;
			}
		}
	}
}
