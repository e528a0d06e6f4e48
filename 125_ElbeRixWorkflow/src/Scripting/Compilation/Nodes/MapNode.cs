/*
 * Projects a source through a record-literal mapping by calling the library function "map" with
 * the evaluated source and the mapping as an unevaluated compiled expression.
 */
using ElbeRix.Workflow.Scripting.Analysis;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Workflow.Scripting.Compilation.Nodes
{
    internal class MapNode : OperandNode
    {
        public ExpressionNode SourceExpressionNode { get; set; }
        public RecordLiteralNode MappingExpression { get; set; }

        public override IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
        {
            // The record literal is wrapped in a new ExpressionNode so that it can be compiled
            // like any other expression.
            return library.ExecuteFunction("map", new List<FunctionParameter>()
            {
                new ValueParameter(SourceExpressionNode.Evaluate(scope, library, adapter)),
                new ExpressionParameter(new CompiledExpression(new ExpressionNode(MappingExpression)))
            });
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            // Unlike WhereNode, the mapping is analysed in the outer context, not in a child
            // context of the source.
            return SourceExpressionNode.FindAllNodes(context).Concat(MappingExpression.FindAllNodes(context));
        }
    }
}
