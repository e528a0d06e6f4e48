/*
 * Evaluates a source expression and then a record expression, and passes both results as plain
 * values to the library function "remove". Unlike ExceptWhereNode, the second argument is
 * evaluated here rather than passed as an unevaluated expression, and analysis walks both in the
 * same context.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Workflow.Scripting.Analysis;

namespace ElbeRix.Workflow.Scripting.Compilation
{
    internal class ExceptNode : OperandNode
    {
        public ExpressionNode SourceExpressionNode { get; set; }
        public ExpressionNode RecordExpressionNode { get; set; }

        public override IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
        {
            return library.ExecuteFunction(
                "remove",
                new List<FunctionParameter>
                {
                    new ValueParameter(SourceExpressionNode.Evaluate(scope, library, adapter)),
                    new ValueParameter(RecordExpressionNode.Evaluate(scope, library, adapter))
                });

        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            return SourceExpressionNode.FindAllNodes(context).Concat(RecordExpressionNode.FindAllNodes(context));
        }
    }
}
