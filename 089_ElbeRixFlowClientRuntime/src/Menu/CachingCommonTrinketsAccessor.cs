/*
 * Wraps another trinkets accessor and keeps each trinket space it returns in a dictionary keyed by
 * application package id, so repeated requests for one id can reuse the first result.
 */
using ElbeRix.Flow.Engine.Runtime;
using System;
using System.Collections.Generic;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Runtime.Menu
{
	class CachingCommonTrinketsAccessor : ICommonTrinketsAccessor
	{
		private readonly Dictionary<Guid, ITrinketSpace> _cache = new Dictionary<Guid, ITrinketSpace>();

		public CachingCommonTrinketsAccessor(ICommonTrinketsAccessor inner)
		{
			Inner = inner;
		}

		public ICommonTrinketsAccessor Inner { get; private set; }

		public ITrinketSpace CreateTrinketSpace(Guid applicationPackageId)
		{
			// The lambda defers the inner call, so Inner is only asked for an id that has no entry
			// yet.
			return _cache.GetOrAdd(applicationPackageId, () => Inner.CreateTrinketSpace(applicationPackageId));
		}
	}
}
