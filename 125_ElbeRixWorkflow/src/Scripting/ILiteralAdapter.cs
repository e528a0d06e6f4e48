using System.Collections.Generic;

namespace ElbeRix.Workflow.Scripting
{
    /// <summary>
    /// Turns the literals of an expression into values: trinket values at run time, typed
    /// variables at design time.
    /// </summary>
    public interface ILiteralAdapter
    {
        IValue ConvertNumber(decimal value);

        IValue ConvertString(string value);

        IValue ConvertRecord(Dictionary<string, IValue> dictionary);

        IValue ConvertEmptyTable(IEnumerable<string> fields);

        IValue ConvertTuple(IEnumerable<IValue> members);

        /// <summary>
        /// The value of something that yields nothing, such as a script without a return.
        /// </summary>
        IValue ConvertNothing();

        IValue TrueValue { get; }

        IValue FalseValue { get; }
    }
}
