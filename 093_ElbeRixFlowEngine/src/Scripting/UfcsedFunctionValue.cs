/*
 * Binds a value as the first argument of an existing function. UfcsedFunctionValue calls the
 * wrapped function with self placed ahead of the caller's arguments, and
 * UfcsedFunctionValueSignature hides that first parameter by shifting every index up by one. A
 * function declared as f(a, b, c) therefore appears to take (b, c), and index 0 is answered by the
 * original's parameter 1.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting
{
    internal class UfcsedFunctionValue : FunctionValue
    {
        private readonly IValue self;
        private readonly FunctionValue original;
        private readonly IFunctionSignature signature;

        public UfcsedFunctionValue(FunctionValue original, IValue self)
        {
            this.self = self;
            this.original = original;
            // Built once per wrapper, so every signature lookup goes through the shifted view.
            signature = new UfcsedFunctionValueSignature(original.Signature);
        }

        public override IFunctionSignature Signature
        {
            get { return signature; }
        }

        public override ValueTask<IValue> Call(IEnumerable<IValue> arguments, IExpressionScope scope, ILiteralAdapter adapter)
        {
            // Arguments are not checked here: arguments (1, 2) reach the original as (self, 1, 2).
            return original.Call(self.Yield().Concat(arguments), scope, adapter);
        }
    }

    internal class UfcsedFunctionValueSignature : IFunctionSignature
    {
        private readonly IFunctionSignature _originalSignature;

        public UfcsedFunctionValueSignature(IFunctionSignature originalSignature)
        {
            _originalSignature = originalSignature;
        }

        public int ParameterCount
        {
            // One less than the original, since self fills the original's parameter 0.
            get { return _originalSignature.ParameterCount - 1; }
        }

        public FunctionParameterKind GetParameterKind(int index)
        {
            // Index 0 here is the original's index 1; the other lookups below shift the same way.
            return _originalSignature.GetParameterKind(index + 1);
        }

        public string GetParameterName(int index)
        {
            return _originalSignature.GetParameterName(index + 1);
        }

        public WorkflowVariable GetParameterTypeDefinition(int index, IExpressionScope scope)
        {
            return _originalSignature.GetParameterTypeDefinition(index + 1, scope);
        }

        public string GetParameterTypeNameOrNull(int index)
        {
            return _originalSignature.GetParameterTypeNameOrNull(index + 1);
        }

        public bool IsRequired(int index)
        {
            return _originalSignature.IsRequired(index + 1);
        }
    }
}
