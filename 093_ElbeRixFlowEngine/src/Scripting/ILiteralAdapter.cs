/*
 * Turns literals into IValue for evaluation.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Scripting
{
    public interface ILiteralAdapter
    {
        /// <summary>
        /// Shared true and false values, followed by conversions for decimal numbers and strings.
        /// </summary>
        IValue TrueValue { get; }
        IValue FalseValue { get; }

        IValue ConvertNumber(decimal value);
        IValue ConvertString(string value);
        /// <summary>
        /// Builds records from a name-to-value dictionary, nil records of a type, empty tables from
        /// field names, tuples, and the nothing value.
        /// </summary>
        IValue ConvertRecord(Dictionary<string, IValue> dictionary);
        IValue ConvertNilRecord(IComplexContents type);
        IValue ConvertEmptyTable(IEnumerable<string> fields);
        IValue ConvertTuple(IEnumerable<IValue> members);
        IValue ConvertNothing();
    }
}
