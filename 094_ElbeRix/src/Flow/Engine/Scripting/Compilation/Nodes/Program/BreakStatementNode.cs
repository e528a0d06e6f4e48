/*
 * A statement with no content of its own: both members return empty sequences through yield break.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting.Analysis;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program
{
    internal class BreakStatementNode : StatementNode
    {
        public override IEnumerable<ExpressionNode> AllReturnExpressions
        {
            get { yield break; }
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ElbeRix.Flow.Engine.Scripting.Analysis.ExpressionContext context)
        {
            yield break;
        }
    }
}
