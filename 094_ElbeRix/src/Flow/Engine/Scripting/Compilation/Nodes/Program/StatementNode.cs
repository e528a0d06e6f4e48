/*
 * Base type for statements: each one must report its return expressions and find its nodes for a
 * context.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting.Analysis;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program
{
    internal abstract class StatementNode
    {
        public abstract IEnumerable<ExpressionNode> AllReturnExpressions { get; }
        
        public abstract IEnumerable<ContextualizedNode> FindAllNodes(ElbeRix.Flow.Engine.Scripting.Analysis.ExpressionContext context);
    }
}
