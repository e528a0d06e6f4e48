/*
 * Declares a variable from an expression; only that expression is searched, and declarations add
 * no return expressions.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting.Analysis;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program
{
  internal class DeclarationStatementNode : StatementNode
  {
    public string VariableName { get; set; }
    public ExpressionNode Expression { get; set; }

    public override IEnumerable<ExpressionNode> AllReturnExpressions
    {
      get
      {
        // The iterator ends at once, giving an empty sequence.
        yield break;
      }
    }

    public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
    {
      // VariableName is a plain string, so Expression is the only child searched, in the caller's
      // context.
      return Expression.FindAllNodes(context);
    }
  }
}
