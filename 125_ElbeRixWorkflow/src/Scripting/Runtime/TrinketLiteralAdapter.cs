/*
 * Turns script literals into trinket-backed values. Numbers, strings, records, empty tables,
 * tuples, nothing and the two boolean constants each become a TrinketValueObject wrapping the
 * matching trinket type, so the rest of the runtime only handles that one value class.
 */
using ElbeRix.Connector.Contracts;
using ElbeRix.Connector.Data;
using ElbeRix.Workflow.Scripting;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Workflow.Scripting.Runtime
{
    internal class TrinketLiteralAdapter : ILiteralAdapter
    {
        /// <summary>
        /// Shared instances returned by TrueValue and FalseValue, so every boolean literal reuses
        /// one of these two objects.
        /// </summary>
        private static TrinketValueObject falseValue = new TrinketValueObject(new BooleanTrinket(false));
        private static TrinketValueObject trueValue = new TrinketValueObject(new BooleanTrinket(true));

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
            // Every entry must hold a TrinketValueObject; any other IValue makes the as-cast yield
            // null, and reading .Trinket then throws NullReferenceException.
            return new TrinketValueObject(new RecordTrinket(dictionary.ToDictionary(p => p.Key, p => (p.Value as TrinketValueObject).Trinket)));
        }

        public IValue ConvertEmptyTable(IEnumerable<string> fields)
        {
            // Builds a record set with the given columns and no rows; the same field sequence is
            // used for both the contract and the provider.
            return new TrinketValueObject(new RecordSetTrinket(new RecordSetContract(fields), new RecordSetTrinket.SerializableRecordSetTrinketProvider(new List<Dictionary<string, Trinket>>(), fields)));
        }

        public IValue ConvertNothing()
        {
            // Nothing is represented as an empty string trinket, not as a separate null or
            // undefined value.
            return new TrinketValueObject(new StringTrinket(""));
        }

        public IValue TrueValue { get { return trueValue; } }

        public IValue FalseValue { get { return falseValue; } }

        public IValue ConvertTuple(IEnumerable<IValue> members)
        {
            // Members that are not TrinketValueObject, such as undefined values, are dropped by
            // OfType, so the tuple can end up shorter than the input.
            return new TrinketValueObject(new TupleTrinket { Members = members.OfType<TrinketValueObject>().Select(x => x.Trinket).ToList() });
        }
    }
}
