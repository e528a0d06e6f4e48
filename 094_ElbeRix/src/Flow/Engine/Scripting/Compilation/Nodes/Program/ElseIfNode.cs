/*
 * Holds one else-if branch: a condition and its list of statements. Searches cover the condition
 * first, then each statement in order; return expressions come only from the statements.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Scripting.Analysis;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program
{
  internal class ElseIfNode
  {
    public ExpressionNode Expression { get; set; }

    public List<StatementNode> Then { get; set; }

    public IEnumerable<ExpressionNode> AllReturnExpressions
    {
      // The condition is left out because only statements supply return expressions.
      get { return Then.SelectMany(n => n.AllReturnExpressions); }
    }

    public IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
    {
      return Expression.FindAllNodes(context)
          .Concat(Then.SelectMany(n => n.FindAllNodes(context)));
    }
  }
}
