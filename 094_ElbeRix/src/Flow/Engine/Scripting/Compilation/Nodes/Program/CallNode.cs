/*
 * Wraps a function call so it can stand as a statement. It has no return expressions, and node
 * discovery goes to the wrapped call.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting.Analysis;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program
{
    internal class CallNode : StatementNode
    {
        public FunctionCallNode FunctionCall { get; set; }

        public override IEnumerable<ExpressionNode> AllReturnExpressions
        {
            get { yield break; }
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ElbeRix.Flow.Engine.Scripting.Analysis.ExpressionContext context)
        {
            return this.FunctionCall.FindAllNodes(context);
        }
    }
}
