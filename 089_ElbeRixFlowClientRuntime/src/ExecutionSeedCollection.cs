using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client.Runtime
{
    /// <summary>
    /// Tracks the complete set of execution seeds held by the server from a synchronization and provides
    /// lookup based on received key.  
    /// 
    /// NOTE: There's a lot of looping around here to synchronize state between the serve and client.  At
    /// some point we really should look at translating to lookups so when dealing with state the iterations
    /// are 0(1) with logical information in functions instead of indirect relationships made by the looping.
    /// </summary>
    internal class ExecutionSeedCollection : IEnumerable<ExecutionSeed>
    {
        readonly IPackingKit kit;
        readonly Dictionary<string, ExecutionSeed> seeds = new Dictionary<string, ExecutionSeed>();
        readonly Dictionary<string, int> serverSeedOrder = new Dictionary<string, int>();

        public ExecutionSeedCollection(IPackingKit kit)
        {
            this.kit = kit;
        }

        /// <summary>
        /// Gets the seed that goes with the received key or null if not found.
        /// </summary>
        /// <param name="receivedKey">Key of the seed to look for.</param>
        /// <returns></returns>
        public ExecutionSeed GetOrNull(string receivedKey)
        {
            // A missing key returns null rather than throwing.
            return seeds.ContainsKey(receivedKey) ? seeds[receivedKey] : null;
        }

        /// <summary>
        /// Update this collection by passing in a set of seeds from a server.  This will add new
        /// data and remove any that can't be found in the new synchronized state.
        /// </summary>
        /// <param name="sharedExecutionSeeds">Server-side collection of shared seeds to synchronize with.</param>
        public async ValueTask Update(IEnumerable<SharedExecutionSeed> sharedExecutionSeeds)
        {
            var original = sharedExecutionSeeds.ToArray();
            var seen = new HashSet<string>();
            var i = 0;
            // The order is rebuilt on every update so indexes match this server response only.
            serverSeedOrder.Clear();

            foreach (var shared in original)
            {
                // Seeds are keyed by workflow identity and seed key together, so equal keys under
                // different workflows stay distinct.
                var receivedKey = ReceivedJobKey.FromSeedKey(shared.WorkflowHeader.Identity, shared.Key);
                if (!seeds.ContainsKey(receivedKey)) seeds.Add(receivedKey, await ExecutionSeed.Create(shared, kit));
                else seeds[receivedKey] = await ExecutionSeed.Create(shared, kit);
                seen.Add(receivedKey);
                // For a repeated key, the later seed object is kept, but its position stays the
                // first index, so positions remain dense from 0 to n-1.
                if (serverSeedOrder.ContainsKey(receivedKey)) continue;
                serverSeedOrder.Add(receivedKey, i);
                i++;
            }

            // A snapshot of the keys allows removal while iterating.
            var toRemove = seeds.Keys.ToArray();
            foreach (string received in toRemove)
            {
                if (!seen.Contains(received))
                {
                    seeds.Remove(received);
                    // Keeping both dictionaries to the same key set is what
                    // GetServerOrderedExecutionSeeds relies on.
                    serverSeedOrder.Remove(received);
                }
            }
        }

        private ExecutionSeed[] GetServerOrderedExecutionSeeds()
        {
            // Each seed is placed at its server index; for example, keys A→1 and B→0 give [B, A]
            // whatever the dictionary order is.
            ExecutionSeed[] result = new ExecutionSeed[serverSeedOrder.Count];
            var seedKeys = seeds.Keys.ToList();
            for (var j = 0; j < result.Count(); j++)
            {
                var seedKey = seedKeys[j];
                ExecutionSeed executionSeed = seeds[seedKey];
                var nextIndex = serverSeedOrder[seedKey];
                result[nextIndex] = executionSeed;
            }

            return result;
        }

        #region IEnumerable<ExecutionSeed> Implementation

        /// <summary>
        /// Get an enumerator for this collection suitable for iteration.
        /// </summary>
        /// <returns></returns>
        public IEnumerator<ExecutionSeed> GetEnumerator()
        {
            return GetServerOrderedExecutionSeeds().Cast<ExecutionSeed>().GetEnumerator();
        }

        /// <summary>
        /// Get a general-purpose enumerator for iteration.
        /// </summary>
        /// <returns></returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetServerOrderedExecutionSeeds().GetEnumerator();
        }

        #endregion
    }
}
