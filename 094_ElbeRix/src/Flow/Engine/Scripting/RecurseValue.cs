/*
 * Function value that exposes a given signature and, when called, ignores its arguments and
 * returns a value built from the stored return-type field.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;

namespace ElbeRix.Flow.Engine.Scripting
{
	class RecurseValue : FunctionValue
	{
		private readonly TypeDefinitionNode.Field _returnType;
		private readonly IFunctionSignature _signature;

		public RecurseValue(TypeDefinitionNode.Field returnType, IFunctionSignature signature)
		{
			this._returnType = returnType;
			this._signature = signature;
		}

		public override IFunctionSignature Signature
		{
			get { return _signature; }
		}

		public override IValue Call(IEnumerable<IValue> arguments, IExpressionScope scope, ILiteralAdapter adapter)
		{
			// A new TypeCollection over the calling scope is built on each call.
			return _returnType.ToVariable(scope, new TypeCollection(scope)).ToIValue();
		}
	}
}
