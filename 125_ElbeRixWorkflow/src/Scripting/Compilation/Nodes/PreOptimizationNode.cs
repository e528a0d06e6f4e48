/*
 * Wraps a value computed ahead of time as a node. Evaluate returns that stored value and ignores
 * the scope, library and adapter.
 */
using ElbeRix.Workflow.Scripting.Analysis;

namespace ElbeRix.Workflow.Scripting.Compilation.Nodes
{
    internal class PreOptimizationNode : OperandNode
    {
        public PreOptimizationNode(IValue value)
        {
            Value = value;
        }

        public IValue Value { get; private set; }

        public override IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
        {
            return Value;
        }
    }
}
