/*
 * Removes a record from a source by evaluating both operands eagerly and passing the two resulting
 * values to the library function "remove".
 */
using ElbeRix.Workflow.Scripting.Analysis;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Workflow.Scripting.Compilation
{
    internal class ExceptNode : OperandNode
    {
        public ExpressionNode SourceExpressionNode { get; set; }
        public ExpressionNode RecordExpressionNode { get; set; }

        public override IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
        {
            // The source is evaluated before the record, and both become ValueParameters.
            // ExceptWhereNode differs here, because it passes its filter unevaluated.
            return library.ExecuteFunction("remove", new List<FunctionParameter>()
            {
                new ValueParameter(SourceExpressionNode.Evaluate(scope, library, adapter)),
                new ValueParameter(RecordExpressionNode.Evaluate(scope, library, adapter))
            });
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            // Both operands are analysed in the caller's context.
            return SourceExpressionNode.FindAllNodes(context).Concat(RecordExpressionNode.FindAllNodes(context));
        }
    }
}
