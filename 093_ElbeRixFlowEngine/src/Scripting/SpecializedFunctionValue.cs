/*
 * A function value that calls the original function, but with a signature and a call scope in
 * which generic type names are bound to concrete TypeValues.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Scripting
{
	internal class SpecializedFunctionValue : FunctionValue
	{
		private readonly SpecializedFunctionSignature _signature;
		private readonly FunctionValue _original;

		public SpecializedFunctionValue(FunctionValue original, IReadOnlyDictionary<string, TypeValue> substitutions)
		{
			_original = original;
			_signature = new SpecializedFunctionSignature(original.Signature, substitutions);
		}

		/// <summary>
		/// Reports no generic type arguments, so callers see it as non-generic.
		/// </summary>
		public override IEnumerable<string> GenericTypeArgumentNames => Enumerable.Empty<string>();
		public override IFunctionSignature Signature => _signature;

		public override ValueTask<IValue> Call(IEnumerable<IValue> arguments, IExpressionScope scope, ILiteralAdapter adapter)
		{
			// Arguments and adapter pass through unchanged; only the scope gains the substitution
			// layer.
			return _original.Call(arguments, _signature.CreateSubstitutionScope(scope), adapter);
		}
	}
}
