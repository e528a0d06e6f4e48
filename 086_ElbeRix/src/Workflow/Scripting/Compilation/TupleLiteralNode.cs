/*
 * Builds a tuple by handing the values of its member expressions to the literal adapter. Analysis
 * walks each member in the same context.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Workflow.Scripting.Analysis;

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
            // The member values form a deferred sequence, so each member is evaluated only as
            // ConvertTuple enumerates it.
            return adapter.ConvertTuple(Members.Select(m => m.Evaluate(scope, library, adapter)));
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            return Members.SelectMany(m => m.FindAllNodes(context));
        }
    }
}
