/*
 * Converts script literals into IValue objects. It handles decimal numbers, strings, records built
 * from name-to-value dictionaries, typed nil records, empty tables with given fields, tuples and
 * nothing, and it also exposes the true and false values.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Scripting
{
    public interface ILiteralAdapter
    {
        
        IValue ConvertNumber(decimal value);
        IValue ConvertString(string value);
        IValue ConvertRecord(Dictionary<string, IValue> dictionary);
        IValue ConvertNilRecord(IComplexContents type);
        IValue ConvertEmptyTable(IEnumerable<string> fields);
        IValue ConvertTuple(IEnumerable<IValue> members);
        IValue ConvertNothing();

        IValue TrueValue { get; }
        IValue FalseValue { get; }
    }
}
