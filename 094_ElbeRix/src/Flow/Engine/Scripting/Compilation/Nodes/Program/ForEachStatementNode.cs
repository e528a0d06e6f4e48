/*
 * Loops over the results of a set expression, running a body of statements with an iterator name.
 * Return expressions come only from the body.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Scripting.Analysis;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program
{
  internal class ForEachStatementNode : StatementNode
  {
    public string IteratorName { get; set; }

    public ExpressionNode SetExpression { get; set; }

    public List<StatementNode> Body { get; set; }

    public override IEnumerable<ExpressionNode> AllReturnExpressions
    {
      get { return Body.SelectMany(n => n.AllReturnExpressions); }
    }

    public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
    {
      // The body is searched in the context built from SetExpression, while the set expression
      // itself stays in the enclosing context.
      var childContext = context.ChildContext(SetExpression);
      return SetExpression.FindAllNodes(context)
          .Concat(Body.SelectMany(n => n.FindAllNodes(childContext)));
    }
  }
}
