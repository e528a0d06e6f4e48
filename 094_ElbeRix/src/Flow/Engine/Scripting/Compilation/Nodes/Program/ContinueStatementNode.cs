/*
 * A continue statement carries no child expressions, so it adds nothing to return-expression
 * listings or node searches.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Scripting.Analysis;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program
{
  internal class ContinueStatementNode : StatementNode
  {
    public override IEnumerable<ExpressionNode> AllReturnExpressions
    {
      get { return Enumerable.Empty<ExpressionNode>(); }
    }

    /// <summary>
    /// Returns an empty sequence, so enclosing loops and blocks can concatenate it unchanged.
    /// </summary>
    public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
    {
      return Enumerable.Empty<ContextualizedNode>();
    }
  }
}
