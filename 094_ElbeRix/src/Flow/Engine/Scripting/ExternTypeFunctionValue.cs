/*
 * Binds a registered extern-type function to one host instance. The public constructor stores the
 * delegate as an unbound prototype. WithInstance copies the prototype's signature and delegate
 * into a new value that carries the instance. Execute then passes that instance and the named
 * arguments to the delegate.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Scripting.Runtime;

namespace ElbeRix.Flow.Engine.Scripting
{
	internal class ExternTypeFunctionValue<TInstance> : NativeFunctionValue
	{
		private readonly Func<TInstance, IDictionary<string, IValue>, IValue> _action;
				
		private readonly TInstance _instance;

		public ExternTypeFunctionValue(string signature, Func<TInstance, IDictionary<string, IValue>, IValue> action) : base(signature)
		{
			_action = action;
		}

		/// <summary>
		/// Reuses the prototype's parsed signature instead of parsing the signature text again.
		/// </summary>
		private ExternTypeFunctionValue(ExternTypeFunctionValue<TInstance> prototype, TInstance instance) : base(prototype.Signature as ParsedFunctionSignature)
		{
			_instance = instance;
			_action = prototype._action;
		}

		public ExternTypeFunctionValue<TInstance> WithInstance(TInstance instance)
		{
			return new ExternTypeFunctionValue<TInstance>(this, instance);
		}

		protected override IValue Execute(IDictionary<string, IValue> args)
		{
			return _action(_instance, args);
		}
	}
}
