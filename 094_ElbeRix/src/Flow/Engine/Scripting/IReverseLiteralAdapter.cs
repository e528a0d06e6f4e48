/*
 * Internal contract that turns an IValue back into an operand node.
 */
using ElbeRix.Flow.Engine.Scripting.Compilation;

namespace ElbeRix.Flow.Engine.Scripting
{
    internal interface IReverseLiteralAdapter
    {
        OperandNode CreateNode(IValue value);
    }
}
