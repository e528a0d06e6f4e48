/*
 * Wraps another expression scope and caches variable lookups whose values are trinkets that
 * TrinketMemorizer says should be memorized. Later lookups of the same symbol then get the
 * memorized copy without going to the outer scope. Every other member forwards to the outer scope,
 * except the function library, which is built around this scope.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Scripting.Runtime
{
	/// <summary>
	/// Memorizes trinkets (if they are memorizable) that are retrieved through the scope chaining.
	/// </summary>
	internal class MemorizingScope : IExpressionScope
	{
		/// <summary>
		/// Only memorized results are stored, keyed by symbol; values that were not memorized are
		/// not kept, so each lookup of them goes to the outer scope again.
		/// </summary>
		private readonly Dictionary<string, TrinketValueObject> _cache = new Dictionary<string, TrinketValueObject>();
		private readonly IExpressionScope _outer;
		private RuntimeFunctions _functions;

		public MemorizingScope(IExpressionScope outer)
		{
			_outer = outer;
		}
#region IExpressionScope Members

		public bool IsRuntime { get { return true; } }
		public IExpressionResolutionContext ResolutionContext { get { return _outer.ResolutionContext; } }

		public IComplexContents Expectation { get { return _outer.Expectation; } }

		public async ValueTask<IValue> ResolveVariable(string symbol)
		{
			TrinketValueObject value;
			if (_cache.TryGetValue(symbol, out value))
			{
				return value;
			}

			IValue result = await _outer.ResolveVariable(symbol);
			// Values that are not trinkets are returned as they come and are never cached.
			if (!(result is TrinketValueObject))
			{
				return result;
			}

			if (await TrinketMemorizer.ShouldMemorize(((TrinketValueObject)result).Trinket))
			{
				TrinketValueObject memory = TrinketValueObject.Create(
						await TrinketMemorizer.Memorize(((TrinketValueObject)result).Trinket));
				_cache.Add(symbol, memory);
				return memory;
			}

			return result;
		}

		public bool HasVariable(string symbol)
		{
			return _outer.HasVariable(symbol);
		}

		public IFunctionLibrary CreateFunctionLibrary()
		{
			// Built on first use and reused afterwards; passing this rather than the outer scope
			// makes the functions resolve variables through the cache.
			return _functions ?? (_functions = new RuntimeFunctions(this, TrinketLiteralAdapter.Instance));
		}

		public IMaybe<TypeValue> ResolveType(string typeName)
		{
			return _outer.ResolveType(typeName);
		}

#endregion
	}
}
