/*
 * Wraps a runtime expression scope so it can be used where a designtime scope is needed. Type
 * lookup, expectation, resolution context and variable checks are forwarded unchanged. Variable
 * lookups turn trinket values into their workflow variable form, and the function library is
 * always the designtime one.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Scripting.Runtime;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Scripting
{
	internal class RuntimeToDesigntimeScope : IDesigntimeExpressionScope
	{
		private readonly IExpressionScope _runtimeScope;
		private DesigntimeFunctions _functions;

		public RuntimeToDesigntimeScope(IExpressionScope runtimeScope)
		{
			_runtimeScope = runtimeScope;
		}

		/// <summary>
		/// Fixed at false, whatever the wrapped scope reports.
		/// </summary>
		public bool IsRuntime => false;

		public IComplexContents Expectation => _runtimeScope.Expectation;

		public IExpressionResolutionContext ResolutionContext => _runtimeScope.ResolutionContext;

		public IEnumerable<AutoCompleteItem> AutocompleteItems => Enumerable.Empty<AutoCompleteItem>();

		/// <summary>
		/// Built on the first call and cached.
		/// </summary>
		public IFunctionLibrary CreateFunctionLibrary() => 
			_functions ?? (_functions = new DesigntimeFunctions(adapter: WorkflowVariableLiteralAdapter.Instance, scope: this));

		public bool HasVariable(string symbol) => _runtimeScope.HasVariable(symbol);

		public IMaybe<TypeValue> ResolveType(string typeName) => _runtimeScope.ResolveType(typeName);

		public async ValueTask<IValue> ResolveVariable(string symbol)
		{
			var sourceValue = await _runtimeScope.ResolveVariable(symbol);

			// Values that are not trinkets pass through as they are; a trinket is converted with
			// the looked-up symbol as its variable name.
			return sourceValue.IsTrinket() ? 
				(await sourceValue.AsTrinket().Trinket.ToVariable(symbol)).ToIValue() : 
				sourceValue;
		}


	}
}
