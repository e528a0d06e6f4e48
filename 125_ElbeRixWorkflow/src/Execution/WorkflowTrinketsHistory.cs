/*
 * Stores trinkets per user step by joining the step's path and the trinket key into one string
 * key, and can look them up again or check whether a future's task is already referenced.
 * JsonHistory exposes the underlying dictionary itself for serialization and replaces it on set.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Workflow.Trinkets;
using System.Linq;

namespace ElbeRix.Workflow.Execution
{
	[Serializable]
    public class WorkflowTrinketsHistory
    {
        private const char HISTORY_KEY_SEPARATOR = '#';

        // key = path of the user step + '#' + key,
        // value = trinket
        IDictionary<String, TrinketProxy> historyTrinkets = new Dictionary<String, TrinketProxy>();

        public void AddToHistory(WorkflowExecutedStepInfo currentSteep, String key, TrinketProxy trinketProxy)
        {
            // Entries from non-user steps are dropped without notice, and a repeated path and key
            // overwrites the earlier entry.
            if (!currentSteep.IsUserStep)
                return;

            string combinedHistoryKey = currentSteep.Path + HISTORY_KEY_SEPARATOR + key;
            historyTrinkets[combinedHistoryKey] = trinketProxy;
        }

        public TrinketProxy GetFromHistory(WorkflowExecutedStepInfo currentSteep, String key)
        {
            var combinedHistoryKey = currentSteep.Path + HISTORY_KEY_SEPARATOR + key;
            // For path 'a/b' and key 'x', the lookup key is 'a/b#x'. This returns null when
            // nothing was stored under that key, which is also the result for any non-user step.
            return historyTrinkets.ContainsKey(combinedHistoryKey) ? historyTrinkets[combinedHistoryKey] : null;
        }

        // check whether the trinket already exists in history.
        public bool UsedInHistory(TrinketFuture futureTrinket)
        {
            return historyTrinkets.Values.OfType<TrinketFuture>().Any(t => t.WorkflowTaskGuid == futureTrinket.WorkflowTaskGuid);
        }

        // for serialization

        public IDictionary<String, TrinketProxy> JsonHistory { get { return historyTrinkets; } set { historyTrinkets = value; } }
    }
}
