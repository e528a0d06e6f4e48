/*
 * Declares one asynchronous operation that takes an execution id, an optional process id, and a
 * set of Treasure items to comb.
 */
using ElbeRix.Flow.Engine.Runtime.Data;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Context
{
    public interface ITreasureCleaner
    {
        Task Comb(Guid executionId,
                  Guid? processId,
                  IEnumerable<Treasure> treasures);
    }   
}
