/*
 * Replaces each record-set trinket value in a workflow's trinkets with a future that points to a
 * saved task result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Connector.Data;
using ElbeRix.Workflow.Trinkets;

namespace ElbeRix.Workflow.Execution
{
    public class WorkflowTrinketsOptimizer
    {
        public static async Task ReplaceRecordSetWithFutureTrinket(IWorkflowTaskScheduler workflowTaskScheduler, WorkflowTrinkets trinkets)
        {
            Dictionary<String, ElbeRix.Workflow.Trinkets.TrinketProxy> optimizedTrinkets = new Dictionary<String, ElbeRix.Workflow.Trinkets.TrinketProxy>();
            foreach (KeyValuePair<string, ElbeRix.Workflow.Trinkets.TrinketProxy> flowTrinket in trinkets)
            {
                TrinketValue value = flowTrinket.Value as TrinketValue;
                // Only TrinketValue proxies that hold a RecordSetTrinket are changed; futures and
                // other values are left as they are.
                if (value != null && value.Trinket is RecordSetTrinket)
                {
                    // Each record set gets a fresh task id, and its trinket is saved under that id
                    // for the current execution before the future is created.
                    var mockTaskGuid = System.Guid.NewGuid();
                    await workflowTaskScheduler.SaveTaskResult(
                        trinkets.CurrentExecution.ExecutionId,
                        mockTaskGuid,
                        value.Trinket);
                    optimizedTrinkets[flowTrinket.Key] = new TrinketFuture(mockTaskGuid);
                }
            }

            // Replacements are gathered in a separate dictionary and written back only after the
            // first loop ends, so trinkets is never modified while it is being iterated.
            foreach (var optimizedTrinket in optimizedTrinkets)
            {
                trinkets[optimizedTrinket.Key] = optimizedTrinket.Value;
            }
        }
    }
}
