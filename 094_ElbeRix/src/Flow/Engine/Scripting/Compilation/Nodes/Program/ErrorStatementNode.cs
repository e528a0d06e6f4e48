/*
 * Holds an error statement and its expression, which is searched in the caller's context.
 * Return-expression listings get nothing from it.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Scripting.Analysis;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program
{
  internal class ErrorStatementNode : StatementNode
  {
    public ExpressionNode ErrorExpression { get; set; }

    public override IEnumerable<ExpressionNode> AllReturnExpressions
    {
      get { return Enumerable.Empty<ExpressionNode>(); }
    }

    /// <summary>
    /// The error expression is searched but never listed as a return expression.
    /// </summary>
    public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
    {
      return ErrorExpression.FindAllNodes(context);
    }
  }
}
