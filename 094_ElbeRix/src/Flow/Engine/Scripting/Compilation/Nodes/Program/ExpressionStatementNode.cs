/*
 * Wraps an expression used as a statement so statement lists can hold it. Its expression is
 * searched, but it never counts as a return expression.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Scripting.Analysis;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program
{
  internal class ExpressionStatementNode : StatementNode
  {
    public ExpressionStatementNode(ExpressionNode expression)
    {
      Expression = expression;
    }

    /// <summary>
    /// The expression is set only once, in the constructor.
    /// </summary>
    public ExpressionNode Expression { get; private set; }

    public override IEnumerable<ExpressionNode> AllReturnExpressions
    {
      get { return Enumerable.Empty<ExpressionNode>(); }
    }

    public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
    {
      return Expression.FindAllNodes(context);
    }
  }
}
