/*
 * Holds the final else branch of a conditional block and forwards both searches and
 * return-expression listings to each of its statements, in order.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Scripting.Analysis;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program
{
  internal class ElseNode
  {
    public List<StatementNode> Then { get; set; }

    public IEnumerable<ExpressionNode> AllReturnExpressions
    {
      get { return Then.SelectMany(n => n.AllReturnExpressions); }
    }

    public IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
    {
      return Then.SelectMany(n => n.FindAllNodes(context));
    }
  }
}
