/*
 * Compiles a case expression into a call to the library function "decide". Every condition, result
 * and optional default is handed over as an unevaluated compiled expression, so the library
 * chooses which ones run. Analysis walks the same sub-expressions in the outer context.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Workflow.Scripting.Analysis;

namespace ElbeRix.Workflow.Scripting.Compilation
{
    internal class CaseNode : OperandNode
    {
        public CaseNode()
        {
            Cases = new List<WhenClause>();
        }

        public IList<WhenClause> Cases { get; private set; }

        public ExpressionNode DefaultCaseExpression { get; set; }

        public override IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
        {
            // Parameters alternate condition then result for each clause. For two clauses plus a
            // default the list is cond1, res1, cond2, res2, default, which is five entries;
            // without a default the count is always even.
            var parameters =
                Cases
                    .SelectMany(c => new[] { c.ConditionExpression, c.ResultExpression })
                    .Select(e => new ExpressionParameter(new CompiledExpression(e)))
                    .ToList<FunctionParameter>();

            if (DefaultCaseExpression != null)
            {
                parameters.Add(new ExpressionParameter(new CompiledExpression(DefaultCaseExpression)));
            }

            return library.ExecuteFunction("decide", parameters.ToList());
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            return Cases
                .SelectMany(c => c.ConditionExpression.FindAllNodes(context).Concat(c.ResultExpression.FindAllNodes(context)))
                .Concat(DefaultCaseExpression != null ? DefaultCaseExpression.FindAllNodes(context) : Enumerable.Empty<ContextualizedNode>());
        }

        public class WhenClause
        {
            public ExpressionNode ConditionExpression { get; set; }
            public ExpressionNode ResultExpression { get; set; }
        }
    }
}
