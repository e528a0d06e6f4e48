/*
 * Passes the evaluated source value and the unevaluated filter expression to the library function
 * "remove". This is the same name ExceptNode uses, but here the second argument is an
 * ExpressionParameter.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Workflow.Scripting.Analysis;

namespace ElbeRix.Workflow.Scripting.Compilation
{
    internal class ExceptWhereNode : OperandNode
    {
        public ExpressionNode SourceExpressionNode { get; set; }
        public ExpressionNode FilterExpressionNode { get; set; }

        public override IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
        {
            return library.ExecuteFunction(
                "remove",
                new List<FunctionParameter>
                {
                    new ValueParameter(SourceExpressionNode.Evaluate(scope, library, adapter)),
                    new ExpressionParameter(new CompiledExpression(FilterExpressionNode))
                });
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            // The filter is analyzed in the child context derived from the source expression, so
            // its nodes are seen relative to the source rather than the outer scope.
            return SourceExpressionNode.FindAllNodes(context).Concat(FilterExpressionNode.FindAllNodes(context.ChildContext(SourceExpressionNode)));
        }
    }
}
