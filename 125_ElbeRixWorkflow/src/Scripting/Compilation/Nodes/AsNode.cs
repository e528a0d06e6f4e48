/*
 * Attaches an alias to the value of its operand, while analysis passes straight through to the
 * operand.
 */
using ElbeRix.Workflow.Scripting.Analysis;
using System.Collections.Generic;

namespace ElbeRix.Workflow.Scripting.Compilation.Nodes
{
    internal class AsNode : OperandNode
    {
        public ExpressionNode OperandNode { get; set; }
        public string Alias { get; set; }

        public override IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
        {
            var value = OperandNode.Evaluate(scope, library, adapter);
            // Sets Alias on whatever object the operand returned and then returns that same
            // object.
            value.Alias = this.Alias;
            return value;
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            return OperandNode.FindAllNodes(context);
        }
    }
}
