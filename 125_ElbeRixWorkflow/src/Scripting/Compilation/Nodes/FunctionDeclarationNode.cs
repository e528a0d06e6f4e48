/*
 * Holds a user function's argument names and statement body. Evaluating the node creates a
 * UserFunctionValue from it and does not run the body.
 */
using ElbeRix.Workflow.Scripting.Compilation.Nodes.Program;
using ElbeRix.Workflow.Scripting.Analysis;
using System.Collections.Generic;

namespace ElbeRix.Workflow.Scripting.Compilation.Nodes
{
    internal class FunctionDeclarationNode : OperandNode
    {
        public List<string> ArgumentNames { get; set; }
        public List<StatementNode> Body { get; set; }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            // Defers to the base, which yields no nodes, so neither the arguments nor the body are
            // walked here.
            return base.FindAllNodes(context);
        }

        public override IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
        {
            return new UserFunctionValue(this);
        }
    }
}
