/*
 * Base for expression nodes. Each subclass must evaluate against a scope, function library and
 * literal adapter, and analysis yields no nodes unless a subclass overrides FindAllNodes.
 */
using System.Collections.Generic;

namespace ElbeRix.Workflow.Scripting.Compilation
{
    internal abstract class OperandNode : SyntaxTreeNode
    {
        public abstract IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter);
        public virtual IEnumerable<ElbeRix.Workflow.Scripting.Analysis.ContextualizedNode> FindAllNodes(ElbeRix.Workflow.Scripting.Analysis.ExpressionContext context)
        {
            yield break;
        }
    }
}
