/*
 * Hands the evaluated source value and the unevaluated filter expression to the library function
 * "filter", so the library decides when and how often the filter runs.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Workflow.Scripting.Analysis;

namespace ElbeRix.Workflow.Scripting.Compilation
{
    internal class WhereNode : OperandNode
    {
        public ExpressionNode SourceExpressionNode { get; set; }
        public ExpressionNode FilterExpressionNode { get; set; }

        public override IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
        {
            return library.ExecuteFunction(
                "filter",
                new List<FunctionParameter>
                {
                    new ValueParameter(SourceExpressionNode.Evaluate(scope, library, adapter)),
                    new ExpressionParameter(new CompiledExpression(FilterExpressionNode))
                });
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            // The filter is analyzed in a child context derived from the source expression,
            // whereas the source itself uses the outer context.
            return SourceExpressionNode.FindAllNodes(context).Concat(FilterExpressionNode.FindAllNodes(context.ChildContext(SourceExpressionNode)));
        }
    }
}
