using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Text
{
	/// <summary>
	/// Remembers what the inner resolver gave for each combination of the values it reads, so rows
	/// with the same inputs resolve once until ClearCache.
	/// </summary>
	public class CachingResolver<TTarget> : IResolver<TTarget>
	{
		private readonly IResolver<TTarget> _inner;
		private readonly Dictionary<TrinketRow, TTarget> _cache = new Dictionary<TrinketRow, TTarget>();

		public CachingResolver(IResolver<TTarget> inner)
		{
			_inner = inner;
		}

		public async ValueTask<TTarget> Resolve(ITrinketSpace trinketSpace)
		{
			var inputs = new List<Trinket>();
			foreach (var symbol in RequiredSymbols(trinketSpace))
			{
				inputs.Add(await trinketSpace.Read(symbol));
			}

			var key = new TrinketRow(inputs);
			if (_cache.TryGetValue(key, out var cached))
			{
				return cached;
			}

			var resolved = await _inner.Resolve(trinketSpace);
			_cache[key] = resolved;
			return resolved;
		}

		public IEnumerable<string> RequiredSymbols(ITrinketSpace space)
		{
			return _inner.RequiredSymbols(space).Where(space.Contains);
		}

		public void ClearCache()
		{
			_cache.Clear();
		}
	}
}
