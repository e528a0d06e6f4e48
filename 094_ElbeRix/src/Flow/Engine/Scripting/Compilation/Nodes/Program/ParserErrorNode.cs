/*
 * Stands in a statement list for a statement that holds a parser exception, and contributes
 * nothing to analysis.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting.Analysis;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program
{
    internal class ParserErrorNode : StatementNode
    {
        public Exception ParserError { get; set; }
        public override IEnumerable<ExpressionNode> AllReturnExpressions
        {
            get
            {
                // The sequence is empty, so collecting return types over a statement list skips
                // this node.
                yield break;
            }
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            yield break;
        }
    }
}
