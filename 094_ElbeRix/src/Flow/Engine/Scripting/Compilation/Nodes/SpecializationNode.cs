/*
 * Applies type arguments to a generic value. The generic expression is evaluated and must be
 * specializable, and its number of declared type-argument names must equal the number of type
 * expressions. Only then are those expressions evaluated as types and passed to Specialize. The
 * node cannot be translated.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Translation;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
    internal class SpecializationNode : OperandNode
    {
        public OperandNode GenericValueExpression { get; set; }
        public List<OperandNode> TypeValueExpressions { get; set; }

        public override IValue Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            var value = GenericValueExpression.Evaluate(scope, adapter);

            if (!value.IsSpecializable())
                throw new SyntaxException("Only generic types and functions can be specialized.");

            var specializable = value.AsSpecializable();

            var typeArgumentNames = specializable.GenericTypeArgumentNames.ToList();
            // Counts are compared before any type expression runs, so two declared names against
            // three expressions fail without evaluating any of them.
            if (typeArgumentNames.Count != TypeValueExpressions.Count)
                throw new SyntaxException(string.Format("Expected {0} generic arguments.", TypeValueExpressions.Count));

            var typeValues = EvaluateTypeValues(scope, adapter);

            return specializable.Specialize(typeValues);
        }

        private IEnumerable<TypeValue> EvaluateTypeValues(IExpressionScope scope, ILiteralAdapter adapter)
        {
            // Select is lazy, so each type expression is evaluated and converted by AsType only as
            // Specialize enumerates the sequence.
            return TypeValueExpressions.Select(e => e.Evaluate(scope, adapter).AsType());
        }

        public override bool CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return false;
        }

        public override string Description { get { return "specialization"; } }
    }
}
