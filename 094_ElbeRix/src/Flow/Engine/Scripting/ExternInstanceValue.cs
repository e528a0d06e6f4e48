/*
 * Wraps a host object together with the extern type definition that describes it, so scripts can
 * read its members, filter it and open member scopes on it. Member access and queries are handed
 * to the definition along with the wrapped instance; the non-generic base lets callers reach the
 * contents without knowing the instance type.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Compilation;

namespace ElbeRix.Flow.Engine.Scripting
{
    public abstract class ExternInstanceValue : ValueBase
    {
        public abstract IComplexContents ComplexContents { get; }
    }

    public class ExternInstanceValue<TInstance> : ExternInstanceValue
    {
        private readonly TInstance _instance;

        /// <summary>
        /// The instance may be null, as at design time, where only the type definition is needed to
        /// describe members.
        /// </summary>
        public ExternInstanceValue(TInstance instanceOrNull, ExternTypeDefinition<TInstance> typeDefinition)
        {
            _instance = instanceOrNull;
            TypeDefinition = typeDefinition;
        }

        public ExternTypeDefinition<TInstance> TypeDefinition { get; private set; }

        public override IValue Dot(string symbol)
        {
            return TypeDefinition.GetMember(_instance, symbol);
        }

        public override IValue Filter(ICanBeEvaluated evaluator, string aliasOrNull, IExpressionScope scope, bool exclude)
        {
            // Only queryable definitions handle filtering, through a TableQuery built from the
            // filter arguments; the others fall back to the base behaviour.
            return TypeDefinition.IsQueryable
                ? TypeDefinition.Query(_instance, new TableQuery(evaluator, scope, aliasOrNull, exclude))
                : base.Filter(evaluator, aliasOrNull, scope, exclude);
        }

        public override bool CanBeIterated
        {
            get { return TypeDefinition.IsQueryable; }
        }

        public override System.Collections.Generic.IEnumerable<IValue> Iterate()
        {
            throw new System.NotImplementedException();
        }

        public override IExpressionScope CreateScope(IExpressionScope parent)
        {
            return new ExternInstanceScope<TInstance>(this, parent);
        }

        protected override System.Exception GetNonSupportedOperationException(string name)
        {
            return new SyntaxException("Unsupported operation type");
        }


        public override IComplexContents ComplexContents
        {
            get { return TypeDefinition; }
        }
    }
}
