/*
 * Works with parallel tracks grouped by a Guid key: it reports each track's status and tries to
 * join a group, returning trinkets through an out parameter.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.Engine.Context
{
    public interface IParallelTrackDispatcher
    {
		IEnumerable<ParallelTrackInfo> GetParallelTrackStatuses(Guid groupKey);
        Boolean TryJoinTracksByGroupKey(Guid groupKey, Guid executionIdentity, Guid processIdentity, out ITrinketSpace trinkets);
    }
}
