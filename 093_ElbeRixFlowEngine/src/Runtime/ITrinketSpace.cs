/*
 * Named store of Trinket values: check a name, read asynchronously, or list all names.
 */
using ElbeRix.Flow.Engine.Runtime.Data;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime
{
    public interface ITrinketSpace
    {
        bool Contains(string name);
        ValueTask<Trinket> Read(string name);
        /// <summary>
        /// TryRead returns the pending read task through its out parameter, because the value
        /// itself is asynchronous.
        /// </summary>
        bool TryRead(string name, out ValueTask<Trinket> task);
        IEnumerable<String> Names { get; }
    }
}
