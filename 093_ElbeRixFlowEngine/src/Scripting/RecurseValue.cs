/*
 * A function value whose Call ignores its arguments and only turns the stored return-type field
 * into a value in the caller's scope, so the result depends on the declared type alone.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Scripting
{
	internal class RecurseValue : FunctionValue
	{
		private readonly TypeDefinitionNode.Field _returnType;
		private readonly IFunctionSignature _signature;

		public RecurseValue(TypeDefinitionNode.Field returnType, IFunctionSignature signature)
		{
			_returnType = returnType;
			_signature = signature;
		}

		public override IFunctionSignature Signature => _signature;

		/// <summary>
		/// A new TypeCollection is built from the scope on every call.
		/// </summary>
		public override ValueTask<IValue> Call(IEnumerable<IValue> arguments, IExpressionScope scope, ILiteralAdapter adapter) =>
			new ValueTask<IValue>(_returnType.ToVariable(scope, new TypeCollection(scope)).ToIValue());
		

	}
}
