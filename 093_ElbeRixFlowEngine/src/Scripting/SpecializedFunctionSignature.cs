/*
 * Presents a function signature with generic type names replaced by concrete TypeValues. Parameter
 * counts, names, kinds and required flags come straight from the original. Type lookups run the
 * original's resolution inside a scope where each substitution name resolves to its TypeValue, and
 * complex results are then specialized.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Scripting
{
	internal class SpecializedFunctionSignature : IFunctionSignature
	{
		private readonly IFunctionSignature _original;
		private readonly IReadOnlyDictionary<string, TypeValue> _substitutions;
		private readonly Dictionary<string, IValue> _substitutionIValues;

		public SpecializedFunctionSignature(IFunctionSignature original, IReadOnlyDictionary<string, TypeValue> substitutions)
		{
			_original = original;
			_substitutions = substitutions;
			// Held as an IValue map so it can back a DictionaryExpressionScope.
			_substitutionIValues = substitutions.ToDictionary(p => p.Key, p => (IValue)p.Value);
		}

		public int ParameterCount => _original.ParameterCount;

		public FunctionParameterKind GetParameterKind(int index) => _original.GetParameterKind(index);
		public string GetParameterName(int index) => _original.GetParameterName(index);

		internal IExpressionScope CreateSubstitutionScope(IExpressionScope outer)
		{
			return new DictionaryExpressionScope(_substitutionIValues, outer);
		}

		public WorkflowVariable GetParameterTypeDefinition(int index, IExpressionScope scope)
		{
			scope = CreateSubstitutionScope(scope);

			var original = _original.GetParameterTypeDefinition(index, scope);
			return
				original.IsComplex() ?
				original.AsComplex().ComplexContents.Specialize(_substitutions).ToVariable(original.Name, original.IsTable()) :
				original;
		}

		public string GetParameterTypeNameOrNull(int index)
		{
			var original = _original.GetParameterTypeNameOrNull(index);
			// If the parameter type name is a substitution key such as T, the TypeName of its
			// TypeValue is returned; other names, and null, pass through unchanged.
			return original != null && _substitutions.ContainsKey(original) ? _substitutions[original].TypeName : original;
		}

		public bool IsRequired(int index) => _original.IsRequired(index);
	}
}
