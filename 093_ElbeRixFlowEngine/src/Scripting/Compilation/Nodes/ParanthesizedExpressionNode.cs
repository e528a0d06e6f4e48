/*
 * Wraps an inner expression: evaluation, node search and the translatability check pass straight
 * through to it, and only Translate adds anything.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Translation;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
    public class ParanthesizedExpressionNode : OperandNode
    {
        public ExpressionNode ExpressionNode { get; set; }

        public override ValueTask<IValue> Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            return ExpressionNode.Evaluate(scope, adapter);
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            return ExpressionNode.FindAllNodes(context);
        }

        /// <summary>
        /// The inner expression is translated first and then wrapped with translator.Parenthesized,
        /// so grouping written in the source, such as (a + b) * c, is kept in the translated
        /// output.
        /// </summary>
        public override async ValueTask<T> Translate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            var expression = await ExpressionNode.Translate(translator, scope);
            return translator.Parenthesized(expression);
        }

        public override Task<bool> CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return ExpressionNode.CanTranslate(translator, scope);
        }

        public override string Description
        {
            get { return "parenthesized expression"; }
        }
    }
}
