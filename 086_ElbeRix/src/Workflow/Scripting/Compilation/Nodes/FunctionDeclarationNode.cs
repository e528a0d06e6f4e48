/*
 * Evaluating a declaration yields a UserFunctionValue that holds this node, so the argument names
 * and body statements are carried along rather than run here. Analysis yields no nodes, as the
 * override only calls the base, which yields nothing.
 */
using System.Collections.Generic;
using ElbeRix.Workflow.Scripting.Analysis;
using ElbeRix.Workflow.Scripting.Compilation.Nodes;
using ElbeRix.Workflow.Scripting.Compilation.Nodes.Program;

namespace ElbeRix.Workflow.Scripting.Compilation.Nodes
{
    internal class FunctionDeclarationNode : OperandNode
    {
        public List<string> ArgumentNames { get; set; }

        public List<StatementNode> Body { get; set; }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            return base.FindAllNodes(context);
        }

        public override IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
        {
            return new UserFunctionValue(this);
        }
    }
}
