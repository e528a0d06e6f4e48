/*
 * Sends the evaluated source value and the record literal to the library function "map". The
 * record literal is wrapped in a fresh ExpressionNode and compiled but not evaluated.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Workflow.Scripting.Analysis;
using ElbeRix.Workflow.Scripting.Compilation.Nodes;

namespace ElbeRix.Workflow.Scripting.Compilation.Nodes
{
    internal class MapNode : OperandNode
    {
        public ExpressionNode SourceExpressionNode { get; set; }
        public RecordLiteralNode MappingExpression { get; set; }

        public override IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
        {
            return library.ExecuteFunction(
                "map",
                new List<FunctionParameter>
                {
                    new ValueParameter(SourceExpressionNode.Evaluate(scope, library, adapter)),
                    new ExpressionParameter(new CompiledExpression(new ExpressionNode(MappingExpression))),
                });
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            // Unlike WhereNode, the mapping record is analyzed in the same context as the source,
            // not in a child context derived from it.
            return SourceExpressionNode.FindAllNodes(context).Concat(MappingExpression.FindAllNodes(context));
        }
    }
}
