
/*
 * Binds a receiver to a function value: the wrapper reports the wrapped function's signature, and
 * each call is forwarded to it with the same arguments and adapter, in a scope built from the
 * receiver and the caller's scope.
 */
namespace ElbeRix.Flow.Engine.Scripting
{
	internal class MemberFunctionValue : FunctionValue
	{
		private readonly FunctionValue _original;
		private readonly IValue _self;

		public MemberFunctionValue(FunctionValue original, IValue self)
		{
			_original = original;
			_self = self;
		}

		public override IFunctionSignature Signature
		{
			get => _original.Signature;
		}

		public override System.Threading.Tasks.ValueTask<IValue> Call(System.Collections.Generic.IEnumerable<IValue> arguments, IExpressionScope scope, ILiteralAdapter adapter)
		{
			var composite = new ScopeWithSelf(_self, scope);
			return _original.Call(arguments, composite, adapter);
		}
	}
}
