/*
 * Each phase of a user step (enter, create controls, save state, exit) passes the trinkets, the
 * execution's language codes and the scheduler to every control factory in list order, awaiting
 * each factory before calling the next. A factory that throws stops the phase, so the factories
 * after it are not called. Exit then picks the single target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Common.Step.Controls;
using ElbeRix.Workflow.Factories;
using Newtonsoft.Json;

namespace ElbeRix.Workflow.Steps
{
    /// <summary>
    /// A step shown to the user: its control factories make the controls from the variables, save what
    /// the user entered back into them and may refuse leaving. They run one after another, in order.
    /// </summary>
    [Serializable]
    public class UserStep : Step
    {
        /// <summary>
        /// Serialized to JSON. The list order is the order of the phase calls and of the controls
        /// shown.
        /// </summary>
        [JsonProperty]
        public List<ControlFactory> Controls { get; set; } = new List<ControlFactory>();

        public bool IsPinned { get; set; }

        public List<Guid> VisiblePinnedStepGuids { get; set; } = new List<Guid>();

        /// <summary>
        /// Uses the execution's list of codes when it has one. Otherwise it wraps its single code,
        /// so a code "sv" gives ["sv"]. The result is recomputed for each factory call.
        /// </summary>
        private static List<string> LanguageCodes(WorkflowTrinkets trinkets)
        {
            var execution = trinkets.CurrentExecution;
            return execution.LanguageCodes ?? new List<string> { execution.LanguageCode };
        }

        public override async Task EnterAsync(WorkflowTrinkets trinkets, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            foreach (var control in Controls)
                await control.EnterAsync(trinkets, LanguageCodes(trinkets), workflowTaskScheduler);
        }

        public override async Task<IEnumerable<Control>> CreateControlsAsync(WorkflowTrinkets trinkets, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            var controls = new List<Control>();
            // One control is added per factory, including a null result, so control i always comes
            // from factory i.
            foreach (var control in Controls)
                controls.Add(await control.CreateAsync(trinkets, LanguageCodes(trinkets), workflowTaskScheduler));
            return controls;
        }

        public override async Task SaveStateAsync(WorkflowTrinkets trinkets, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            foreach (var control in Controls)
                await control.SaveStateAsync(trinkets, LanguageCodes(trinkets), workflowTaskScheduler);
        }

        public override async Task<Step> ExitAsync(WorkflowTrinkets trinkets, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            foreach (var control in Controls)
                await control.ExitAsync(trinkets, LanguageCodes(trinkets), workflowTaskScheduler);
            // No target gives null, which ends the workflow; two or more make SingleOrDefault
            // throw.
            return Targets.SingleOrDefault(); // There should be 0 or 1 targets
        }
    }
}
