/*
 * Builds a tuple from member expressions. Each member is evaluated in the same scope and the
 * results go to the adapter's ConvertTuple, while node searches look through every member. It
 * cannot be translated.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    internal class TupleLiteralNode : OperandNode
    {
        public TupleLiteralNode()
        {
            Members = new List<ExpressionNode>();
        }

        public List<ExpressionNode> Members { get; private set; }

        public override IValue Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            // Select is lazy, so members are evaluated only as the adapter enumerates them, and
            // again on each further enumeration.
            return adapter.ConvertTuple(Members.Select(m => m.Evaluate(scope, adapter)));
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            return Members.SelectMany(m => m.FindAllNodes(context));
        }

        public override string Description { get { return "tuple literal"; } }

        public override bool CanTranslate<T>(ElbeRix.Flow.Engine.Scripting.Translation.IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return false;
        }
    }
}
