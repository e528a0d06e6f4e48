/*
 * Turns script literals into value objects that wrap the matching trinket types, so the evaluator
 * can combine them with TrinketValueObject's operators. Literals covered are numbers, strings,
 * records, tuples, empty tables, booleans and nothing.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Connector.Contracts;
using ElbeRix.Connector.Data;
using ElbeRix.Workflow.Scripting.Runtime.Functions;

namespace ElbeRix.Workflow.Scripting.Runtime
{
	/// <summary>
	/// An <see cref="ILiteralAdapter"/> capable of returning <see cref="TrinketValueObject"/> instances.
	/// </summary>
	internal class TrinketLiteralAdapter : ILiteralAdapter
	{
		public IValue ConvertNumber(decimal value)
		{
			return new TrinketValueObject(new NumericTrinket(value));
		}

		public IValue ConvertString(string value)
		{
			return new TrinketValueObject(new StringTrinket(value));
		}

		public IValue ConvertRecord(Dictionary<string, IValue> dictionary)
		{
			// Each member must be a TrinketValueObject, because the as-cast followed by reading
			// Trinket fails on any other IValue.
			return new TrinketValueObject(new RecordTrinket(dictionary.ToDictionary(p => p.Key, p => (p.Value as TrinketValueObject).Trinket)));
		}

		public IValue ConvertEmptyTable(IEnumerable<string> fields)
		{
			return new TrinketValueObject(new RecordSetTrinket(new RecordSetContract(fields), new RecordSetTrinket.SerializableRecordSetTrinketProvider(new List<Dictionary<string, Trinket>>(), fields)));
		}

		public IValue ConvertNothing()
		{
			return new TrinketValueObject(new StringTrinket(""));
		}



		/// <summary>
		/// Each boolean has one shared instance, which TrueValue and FalseValue return instead of
		/// allocating a new one.
		/// </summary>
		private static TrinketValueObject falseValue = new TrinketValueObject(new BooleanTrinket(false));
		private static TrinketValueObject trueValue = new TrinketValueObject(new BooleanTrinket(true));

		public IValue TrueValue
		{
			get { return trueValue; }
		}

		public IValue FalseValue
		{
			get { return falseValue; }
		}

		public IValue ConvertTuple(IEnumerable<IValue> members)
		{
			// OfType drops members that are not TrinketValueObject instances, such as
			// UndefinedValue, so the tuple can have fewer members than the input.
			return new TrinketValueObject(new TupleTrinket() {
				Members = members.OfType<TrinketValueObject>().Select(x => x.Trinket).ToList()
			});
		}
	}
}
