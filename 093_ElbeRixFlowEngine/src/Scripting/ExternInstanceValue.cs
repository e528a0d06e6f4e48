/*
 * Wraps an optional host object together with the extern type definition that describes it, so
 * scripts can reach its members, filter it and open a scope on it. A null instance marks design
 * time, where the definition answers with type descriptions instead of live values. The
 * non-generic base lets callers read the contents without knowing the instance type.
 */
using System;
using System.Dynamic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Compilation;

namespace ElbeRix.Flow.Engine.Scripting
{
    public class ExternInstanceValue<TInstance> : ExternInstanceValue
    {
        private readonly TInstance _instance;

        public ExternInstanceValue(TInstance instanceOrNull, ExternTypeDefinition<TInstance> typeDefinition)
        {
            _instance = instanceOrNull;
            this.TypeDefinition = typeDefinition;
        }

        public new ExternTypeDefinition<TInstance> TypeDefinition { get; private set; }

        public override ValueTask<IValue> Dot(string symbol)
        {
            return new ValueTask<IValue>(TypeDefinition.GetMember(_instance, symbol));
        }

        public override ValueTask<IValue> Filter(ICanBeEvaluated evaluator, string aliasOrNull, IExpressionScope scope, bool exclude)
        {
            // Queryable types receive the filter as a TableQuery built from the evaluator, scope,
            // alias and exclude flag; other types fall back to the base filtering.
            if (TypeDefinition.IsQueryable)
                return new ValueTask<IValue>(TypeDefinition.Query(_instance, new TableQuery(evaluator, scope, aliasOrNull, exclude)));
            return base.Filter(evaluator, aliasOrNull, scope, exclude);
        }

        public override bool CanBeIterated
        {
            get { return TypeDefinition.IsQueryable; }
        }

        public override IExpressionScope CreateScope(IExpressionScope parent)
        {
            return new ExternInstanceScope<TInstance>(this, parent);
        }

        protected override Exception GetNonSupportedOperationException(string name)
        {
            return new SyntaxException("Unsupported operation type");
        }

        public override IComplexContents ComplexContents
        {
            // The definition itself implements IComplexContents, so it also serves as this value's
            // member description.
            get { return TypeDefinition; }
        }
    }

    public abstract class ExternInstanceValue : ValueBase
    {
        public new abstract IComplexContents ComplexContents { get; }
    }
}
