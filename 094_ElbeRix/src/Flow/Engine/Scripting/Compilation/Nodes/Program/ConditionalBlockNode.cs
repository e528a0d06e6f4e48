/*
 * Represents an if / else-if / else chain as a single statement and merges what its branches hold.
 * Node searches and return-expression listings both visit If first, then each ElseIf in list
 * order, then Else, all with the same context.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Scripting.Analysis;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program
{
  internal class ConditionalBlockNode : StatementNode
  {
    public ConditionalBlockNode()
    {
      // Starts with an empty list, so a chain with no else-if branches still enumerates.
      ElseIf = new List<ElseIfNode>();
    }

    public IfNode If { get; set; }

    public List<ElseIfNode> ElseIf { get; set; }

    public ElseNode Else { get; set; }

    public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
    {
      return If.FindAllNodes(context)
          .Concat(ElseIf.SelectMany(n => n.FindAllNodes(context)))
          .Concat(Else.Return(n => n.FindAllNodes(context), Enumerable.Empty<ContextualizedNode>()));
    }

    public override IEnumerable<ExpressionNode> AllReturnExpressions
    {
      get
      {
        foreach (var expr in If.AllReturnExpressions)
          yield return expr;

        foreach (var expr in ElseIf.SelectMany(e => e.AllReturnExpressions))
          yield return expr;

        // Only Else is checked for null, so a block without an else branch still yields its other
        // branches.
        if (Else != null)
        {
          foreach (var expr in Else.AllReturnExpressions)
            yield return expr;
        }
      }
    }
  }
}
