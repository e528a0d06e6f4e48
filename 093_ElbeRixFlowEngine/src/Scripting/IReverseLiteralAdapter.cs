/*
 * Turns an IValue back into an OperandNode, given a fallback node.
 */
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;

namespace ElbeRix.Flow.Engine.Scripting
{
    public interface IReverseLiteralAdapter
    {
        OperandNode CreateNode(IValue value, OperandNode fallback);
    }
}
