/*
 * A tuple literal whose members are evaluated against the same scope and passed to the literal
 * adapter to build the tuple value.
 */
using ElbeRix.Workflow.Scripting.Analysis;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Workflow.Scripting.Compilation
{
    internal class TupleLiteralNode : OperandNode
    {
        public TupleLiteralNode()
        {
            Members = new List<ExpressionNode>();
        }

        public List<ExpressionNode> Members { get; private set; }

        public override IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
        {
            // Select is lazy, so members are evaluated only as ConvertTuple enumerates them.
            return adapter.ConvertTuple(Members.Select(m => m.Evaluate(scope, library, adapter)));
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            // Every member is analysed in the caller's context, and the results are concatenated
            // in member order.
            return Members.SelectMany(m => m.FindAllNodes(context));
        }
    }
}
