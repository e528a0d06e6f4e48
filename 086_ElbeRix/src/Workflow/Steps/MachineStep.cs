/*
 * Leaving this step builds a workflow task from the current execution and step, resolves each
 * input reference against the trinkets into the task's own argument set, and hands the task to the
 * scheduler. The scheduler's returned future is stored under the output variable when one is
 * named. The next step is then chosen as in the base step: the single target, or none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Workflow.Trinkets;
using ElbeRix.Workflow.Variables;
using Newtonsoft.Json;

namespace ElbeRix.Workflow.Steps
{
    /// <summary>
    /// A step run by a connector: leaving it hands a task with its inputs to the scheduler, and its
    /// output variable holds the task's future result.
    /// </summary>
    [Serializable]
    public class MachineStep : Step
    {
        public string ConnectorInstanceName { get; set; }

        /// <summary>
        /// Stored under the JSON name "References". Each entry is cast to TrinketProxy when the
        /// step is left, and an entry that isn't one makes that cast throw InvalidCastException.
        /// </summary>
        [JsonProperty("References")]
        public List<WorkflowVariableReference> InputReferences { get; set; } = new List<WorkflowVariableReference>();

        /// <summary>
        /// When null or empty, the future from the scheduler is not stored anywhere.
        /// </summary>
        public string OutputVariable { get; set; }

        public override async Task<Step> ExitAsync(WorkflowTrinkets trinkets, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            if (trinkets == null) throw new ArgumentNullException("trinkets");
            // Each argument is keyed by its reference's ToString and holds that reference
            // flattened against the current trinkets; two references with the same string make
            // ToDictionary throw. The path prefixes the workflow id, so id W and trinkets path p
            // give "W/p".
            var task = new WorkflowTask
            {
                Guid = Guid.NewGuid(),
                ClientTimestamp = DateTime.Now,
                StepInstanceGuid = trinkets.CurrentStep.StepInstanceGuid,
                ExecutionGuid = trinkets.CurrentExecution.ExecutionId,
                StepGuid = Guid,
                Arguments = new WorkflowTrinkets(InputReferences.Cast<TrinketProxy>().ToDictionary(x => x.ToString(), x => x.Flatten(trinkets))),
                WorkflowGuid = trinkets.CurrentExecution.WorkflowId,
                WorkflowTitle = trinkets.CurrentExecution.WorkflowName,
                IsReversible = IsReversible,
                Domain = ConnectorInstanceName,
                Description = trinkets.CurrentExecution.DisplayName,
                StepName = Name,
                Path = trinkets.CurrentExecution.WorkflowId + "/" + trinkets.Path
            };
            var future = await workflowTaskScheduler.BeginAsync(task).ConfigureAwait(false);
            if (!string.IsNullOrEmpty(OutputVariable))
                trinkets[OutputVariable] = future;
            // With no target this returns null and the workflow ends; with two or more,
            // SingleOrDefault throws InvalidOperationException.
            return Targets.SingleOrDefault(); // There should be 0 or 1 targets
        }
    }
}
