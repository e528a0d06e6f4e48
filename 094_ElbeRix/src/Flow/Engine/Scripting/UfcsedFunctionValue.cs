/*
 * Turns a function into a method-style call on a value by fixing that value as the first argument.
 * Each call is passed to the wrapped function with the bound value placed in front. The wrapped
 * signature hides the first parameter by shifting every index up by one, so callers see only the
 * remaining parameters.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Util;


namespace ElbeRix.Flow.Engine.Scripting
{
	internal class UfcsedFunctionValue : FunctionValue
	{
		private readonly IValue self;
		private readonly FunctionValue original;
		private IFunctionSignature signature;

		public UfcsedFunctionValue(FunctionValue original, IValue self)
		{
			this.self = self;
			this.original = original;
			signature = new UfcsedFunctionValueSignature(original.Signature);
		}

		public override IFunctionSignature Signature
		{
			get { return signature; }
		}

		public override IValue Call(IEnumerable<IValue> arguments, IExpressionScope scope, ILiteralAdapter adapter)
		{
			// For example, for f(a, b) bound to self, calling the bound form with x passes self
			// and then x.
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
			// For example, an original with three parameters reports two, and index 0 here answers
			// for index 1 of the original.
			get { return _originalSignature.ParameterCount - 1; }
		}
		public FunctionParameterKind GetParameterKind(int index)
		{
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
