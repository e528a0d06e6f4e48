/*
 * Wraps a function signature with a map from generic type names to concrete types. Parameter
 * counts, kinds, names and required flags pass straight through. Parameter type definitions and
 * type names are rewritten through the map. The same map, held as IValues, backs the
 * DictionaryExpressionScope built around a caller's scope, which SpecializedFunctionValue also
 * uses when calling the function.
 */
namespace ElbeRix.Flow.Engine.Scripting
{
    using System.Collections.Generic;
    using System.Linq;
    using ElbeRix.Flow.Engine.Model.Variables;

    internal class SpecializedFunctionSignature : IFunctionSignature
    {
        private readonly IFunctionSignature _original;
        private readonly IDictionary<string, TypeValue> _substitutions;

        /// <summary>
        /// Copy of the substitutions typed as IValue. It is built once, so every substitution scope
        /// shares it.
        /// </summary>
        private readonly Dictionary<string, IValue> _substitutionIValues;

        public SpecializedFunctionSignature(IFunctionSignature original, IDictionary<string, TypeValue> substitutions)
        {
            _original = original;
            _substitutions = substitutions;
            _substitutionIValues = substitutions.ToDictionary(p => p.Key, p => (IValue)p.Value);
        }

        public int ParameterCount
        {
            get { return _original.ParameterCount; }
        }

        public FunctionParameterKind GetParameterKind(int index)
        {
            return _original.GetParameterKind(index);
        }

        public string GetParameterName(int index)
        {
            return _original.GetParameterName(index);
        }

        internal IExpressionScope CreateSubstitutionScope(IExpressionScope outer)
        {
            return new DictionaryExpressionScope(_substitutionIValues, outer);
        }

        public WorkflowVariable GetParameterTypeDefinition(int index, IExpressionScope scope)
        {
            IExpressionScope substScope = CreateSubstitutionScope(scope);

            // Resolves against the substitution scope so generic names map to their types; complex
            // results are also specialized through Specialize.
            WorkflowVariable result = _original.GetParameterTypeDefinition(index, substScope);
            if (result.IsComplex())
                return result.AsComplex().ComplexContents.Specialize(_substitutions).ToVariable(result.Name, result.IsTable());
            return result;
        }

        public string GetParameterTypeNameOrNull(int index)
        {
            string result = _original.GetParameterTypeNameOrNull(index);
            // Only a type name that is itself a substitution key is replaced. For example, a
            // parameter typed 'T', with 'T' mapped, yields that TypeValue's TypeName. Null and
            // unmapped names are returned as they are.
            if (result != null && _substitutions.ContainsKey(result))
                return _substitutions[result].TypeName;
            return result;
        }

        public bool IsRequired(int index)
        {
            return _original.IsRequired(index);
        }
    }
}
