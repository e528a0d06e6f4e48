/*
 * Wraps a native implementation as a script function whose parameters come from a parsed signature
 * string. At runtime, Call binds the positional arguments to the signature's parameter names and
 * adds each generic type argument resolved from the scope. It then passes that map to the
 * subclass's Execute. At design time nothing runs: Call returns the signature's declared return
 * value, or an undefined value when there is none.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using ElbeRix.Framework.Parsing;
using ElbeRix.Framework.Util;

using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Scripting.Runtime;

using IExpressionScope = ElbeRix.Flow.Engine.Scripting.IExpressionScope;
using ILiteralAdapter = ElbeRix.Flow.Engine.Scripting.ILiteralAdapter;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Scripting
{
	public abstract class NativeFunctionValue : FunctionValue
	{
		private readonly ParsedFunctionSignature _signature;
		
		public NativeFunctionValue(string signature) : this(ExpressionParser.ParseFunctionSignature(signature)) { }

		protected NativeFunctionValue(ParsedFunctionSignature signature)
		{
			_signature = signature;
		}

		public override IFunctionSignature Signature
		{
			get { return _signature; }
		}

		public override async ValueTask<IValue> Call(IEnumerable<IValue> arguments, IExpressionScope scope, ILiteralAdapter adapter)
		{
			IValue r;
			if (scope.IsRuntime)
			{
				// Argument i is keyed by the signature's i-th parameter name, so for a signature
				// with parameters a and b called with (1, 2) the map is {a: 1, b: 2}. ToDictionary
				// throws if two indices yield the same name.
				var args = arguments.Select((a, i) => new { Value = a, Index = i })
					.ToDictionary(x => _signature.GetParameterName(x.Index), x => x.Value);

				// Generic argument names share the map with parameter names, so Add throws if one
				// equals a parameter name.
				foreach (var n in GenericTypeArgumentNames)
					args.Add(n, await scope.ResolveVariable(n));

				r = await Execute(args);
			}
			else
				r = (await _signature.GetReturnValueOrNull(scope)).IfNotNull(v => v.ToIValue()) ?? new UndefinedValue();
			return r;
		}

		protected abstract ValueTask<IValue> Execute(IReadOnlyDictionary<string, IValue> args);

		public override IEnumerable<string> GenericTypeArgumentNames
		{
			get { return _signature.GenericArgumentNames; }
		}
	}
}
