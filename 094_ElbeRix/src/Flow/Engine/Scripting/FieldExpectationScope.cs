/*
 * Adds a scope level that, when an expected record type getter is supplied, defines the symbol nil
 * as the adapter's nil record of that type. Every other symbol is deferred to the parent scopes.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Scripting
{
	internal class FieldExpectationScope : ChainedExpressionScope
	{
		private readonly Func<IComplexContents> _expectedTypeGetter;
		private readonly ILiteralAdapter _adapter;

		public FieldExpectationScope(IExpressionScope parent, Func<IComplexContents> expectedTypeGetterOrNull, ILiteralAdapter adapter) : base(parent)
		{
			_expectedTypeGetter = expectedTypeGetterOrNull;
			_adapter = adapter;
		}

		public override IComplexContents Expectation
		{
			// The getter runs on each read, so the expectation always reflects the type it
			// currently returns.
			get { return _expectedTypeGetter != null ? _expectedTypeGetter() : null; }
		}

		protected override bool HasVariableOnThisLevel(string symbol)
		{
			return _expectedTypeGetter != null && symbol == "nil";
		}

		protected override IValue ResolveVariableOnThisLevel(string symbol)
		{
			if (_expectedTypeGetter != null && symbol == "nil")
				return _adapter.ConvertNilRecord(_expectedTypeGetter());

			// The base scope is expected to call this only after HasVariableOnThisLevel returned
			// true.
			throw new KeyNotFoundException();
		}
	}
}
