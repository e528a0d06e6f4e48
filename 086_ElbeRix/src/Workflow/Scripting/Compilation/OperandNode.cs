/*
 * Base for nodes that produce a value when evaluated. FindAllNodes yields nothing by default, so
 * leaf nodes such as literals need not override it.
 */
using System.Collections.Generic;
using ElbeRix.Workflow.Scripting.Analysis;

namespace ElbeRix.Workflow.Scripting.Compilation
{
    internal abstract class OperandNode : SyntaxTreeNode
    {
        public abstract IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter);

        public virtual IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            yield break;
        }
    }
}
