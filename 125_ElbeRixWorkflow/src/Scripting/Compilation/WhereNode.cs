/*
 * Filters a source by calling the library function "filter" with the evaluated source and the
 * filter as an unevaluated compiled expression, so that the library decides when to run it.
 */
using ElbeRix.Workflow.Scripting.Analysis;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Workflow.Scripting.Compilation
{
    internal class WhereNode : OperandNode
    {
        public ExpressionNode SourceExpressionNode { get; set; }
        public ExpressionNode FilterExpressionNode { get; set; }

        public override IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
        {
            return library.ExecuteFunction("filter", new List<FunctionParameter>()
            {
                new ValueParameter(SourceExpressionNode.Evaluate(scope, library, adapter)),
                new ExpressionParameter(new CompiledExpression(FilterExpressionNode))
            });
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            // The filter is analysed in a child context built from the source node, while the
            // source itself uses the outer context. This mirrors ExceptWhereNode.
            return SourceExpressionNode.FindAllNodes(context).Concat(FilterExpressionNode.FindAllNodes(context.ChildContext(SourceExpressionNode)));
        }
    }
}
