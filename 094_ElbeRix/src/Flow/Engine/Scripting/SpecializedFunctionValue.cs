/*
 * Presents a generic FunctionValue with its type arguments fixed. It reports no generic type
 * argument names and exposes the specialized signature. Calls are forwarded to the original
 * function with the caller's scope wrapped in the substitution scope, so the substituted type
 * names are visible while it runs.
 */
namespace ElbeRix.Flow.Engine.Scripting
{
    using System.Collections.Generic;
    using System.Linq;

    internal class SpecializedFunctionValue : FunctionValue
    {
        private readonly SpecializedFunctionSignature _signature;
        private readonly FunctionValue _original;

        public SpecializedFunctionValue(FunctionValue original, IDictionary<string, TypeValue> substitutions)
        {
            _original = original;
            _signature = new SpecializedFunctionSignature(original.Signature, substitutions);
        }

        public override IEnumerable<string> GenericTypeArgumentNames
        {
            get { return Enumerable.Empty<string>(); }
        }

        public override IFunctionSignature Signature
        {
            get { return _signature; }
        }

        public override IValue Call(IEnumerable<IValue> arguments, IExpressionScope scope, ILiteralAdapter adapter)
        {
            return _original.Call(arguments, _signature.CreateSubstitutionScope(scope), adapter);
        }
    }
}
