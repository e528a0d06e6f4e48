/*
 * Wraps a returned expression so that enclosing statements can collect it as a return value and
 * search it for nodes.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Translation;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program
{
    internal class ReturnStatementNode : StatementNode
    {
        public ExpressionNode ReturnValue { get; set; }

        public override IEnumerable<ExpressionNode> AllReturnExpressions
        {
            get
            {
                // Each return statement yields exactly one element, so a body with two returns
                // yields two expressions.
                yield return ReturnValue;
            }
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            return ReturnValue.FindAllNodes(context);
        }
    }
}
