/*
 * Represents a CASE expression as an ordered list of condition/result pairs plus an optional
 * default. It is evaluated by handing all of these, still unevaluated, to the library function
 * "decide".
 */
using ElbeRix.Workflow.Scripting.Analysis;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Workflow.Scripting.Compilation
{
    internal class CaseNode : OperandNode
    {
        public CaseNode()
        {
            Cases = new List<WhenClause>();
        }

        public class WhenClause
        {
            public ExpressionNode ConditionExpression { get; set; }
            public ExpressionNode ResultExpression { get; set; }
        }

        public IList<WhenClause> Cases { get; private set; }
        public ExpressionNode DefaultCaseExpression { get; set; }

        public override IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
        {
            // Parameters are flattened in order as condition, result, condition, result and so on,
            // with the default last if there is one. For example, two clauses and a default give
            // five parameters. Because each is wrapped unevaluated, "decide" controls which of
            // them run.
            var parameters = Cases.SelectMany(c => new[] { c.ConditionExpression, c.ResultExpression})
                .Select(e => new ExpressionParameter(new CompiledExpression(e))).ToList();
            if (DefaultCaseExpression != null)
                parameters.Add(new ExpressionParameter(new CompiledExpression(DefaultCaseExpression)));

            return library.ExecuteFunction("decide", parameters.Cast<FunctionParameter>().ToList());
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            // Analysis walks every condition and result in the same context as the CASE itself,
            // and then the default when it is set.
            return Cases.SelectMany(c => c.ConditionExpression.FindAllNodes(context).Concat(c.ResultExpression.FindAllNodes(context)))
                .Concat(DefaultCaseExpression != null ? DefaultCaseExpression.FindAllNodes(context) : Enumerable.Empty<ContextualizedNode>());
        }
    }
}
