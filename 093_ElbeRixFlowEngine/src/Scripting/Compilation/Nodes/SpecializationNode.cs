/*
 * Applies type arguments to a generic value. Evaluate computes the generic value, rejects it if it
 * is not specializable or if its number of argument names differs from the number of type
 * expressions, and only then evaluates the type expressions and passes the resulting type values
 * to Specialize.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Translation;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
    class SpecializationNode : OperandNode
    {
        public OperandNode GenericValueExpression { get; set; }
        public List<OperandNode> TypeValueExpressions { get; set; }

        public override async ValueTask<IValue> Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            var genericValue = await this.GenericValueExpression.Evaluate(scope, adapter);

            if (!genericValue.IsSpecializable())
            {
                throw new SyntaxException("Only generic types and functions can be specialized.");
            }
            var specializable = genericValue.AsSpecializable();
            // Counted before any type expression runs: a generic with two argument names given one
            // type expression throws without evaluating it.
            if (specializable.GenericTypeArgumentNames.ToList().Count != TypeValueExpressions.Count)
            {
                throw new SyntaxException($"Expected {TypeValueExpressions.Count} generic arguments.");
            }
            var typeValues = await EvaluateTypeValues(scope, adapter).ToListAsync();

            return specializable.Specialize(typeValues);
        }

        /// <summary>
        /// SelectAwait evaluates each expression in list order, awaiting one before starting the
        /// next, and AsType turns each result into a TypeValue.
        /// </summary>
        private IAsyncEnumerable<TypeValue> EvaluateTypeValues(IExpressionScope scope, ILiteralAdapter adapter)
        {
            return TypeValueExpressions
                 .ToAsyncEnumerable()
                 .SelectAwait(async e => (await e.Evaluate(scope, adapter)).AsType());
        }

        public override Task<bool> CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return Task.FromResult(false);
        }

        /// <summary>
        /// Yields no nodes, so nothing inside a specialization is visited by node searches.
        /// </summary>
        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            yield break;
        }

        public override string Description
        {
            get { return "specialization"; }
        }
    }
}
