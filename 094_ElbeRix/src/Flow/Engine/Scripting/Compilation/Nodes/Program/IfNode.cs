/*
 * Represents a conditional as a condition expression and a list of body statements, and exposes
 * their return expressions and the nodes found in them for analysis.
 */
using System.Linq;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Translation;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program
{
    internal class IfNode
    {
        public ExpressionNode Expression { get; set; }
        public List<StatementNode> Then { get; set; }

        public IEnumerable<ExpressionNode> AllReturnExpressions
        {
            // Only the body is searched; the condition never yields a return expression.
            get { return Then.SelectMany(n => n.AllReturnExpressions); }
        }

        public IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            return Expression.FindAllNodes(context).Concat(Then.SelectMany(n => n.FindAllNodes(context)));
        }
    }
}
