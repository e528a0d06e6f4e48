/*
 * Reports the status of the parallel tracks in a group and attempts to join them. The join yields
 * a maybe that may hold no trinket space.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Context
{
	public interface IParallelTrackDispatcher
	{
		Task<IEnumerable<ParallelTrackInfo>> GetParallelTrackStatuses(Guid groupKey);
	    Task<IMaybe<ITrinketSpace>> TryJoinTracksByGroupKey(Guid groupKey, Guid executionIdentity, Guid processIdentity);
	}
}
