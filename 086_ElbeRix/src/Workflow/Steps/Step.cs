using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using ElbeRix.Flow.Common.Step.Controls;
using Newtonsoft.Json;

namespace ElbeRix.Workflow.Steps
{
    /// <summary>
    /// A step of a workflow graph. Entering it prepares it, its controls (user steps only) are shown,
    /// its state is saved and leaving it chooses the next step: by default its only target, or none at
    /// the end of the workflow.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(NullStep)), XmlInclude(typeof(UserStep)), XmlInclude(typeof(MachineStep)), XmlInclude(typeof(AssignmentStep)),
     XmlInclude(typeof(DecisionStep)), XmlInclude(typeof(AssertionStep)), XmlInclude(typeof(LogStep)), XmlInclude(typeof(ErrorStep)),
     XmlInclude(typeof(FilterStep)), XmlInclude(typeof(ConversionErrorStep))]
    public abstract class Step
    {
        private List<Step> targets = new List<Step>();
        private List<Step> sources = new List<Step>();

        public Guid Guid { get; set; } = Guid.NewGuid();

        public string Name { get; set; }

        /// <summary>The end of a step's part of the workflow: the client may send the execution from here.</summary>
        public bool IsEof { get; set; }

        /// <summary>The user may step back over this step.</summary>
        public bool IsReversible { get; set; }

        [XmlIgnore, JsonIgnore]
        public List<Step> Targets { get => targets; set => targets = value ?? new List<Step>(); }

        [XmlIgnore, JsonIgnore]
        public List<Step> Sources { get => sources; set => sources = value ?? new List<Step>(); }

        public virtual Task EnterAsync(WorkflowTrinkets trinkets, IWorkflowTaskScheduler workflowTaskScheduler) => Task.CompletedTask;

        public virtual Task<IEnumerable<Control>> CreateControlsAsync(WorkflowTrinkets trinkets, IWorkflowTaskScheduler workflowTaskScheduler) =>
            Task.FromResult<IEnumerable<Control>>(null);

        public virtual Task SaveStateAsync(WorkflowTrinkets trinkets, IWorkflowTaskScheduler workflowTaskScheduler) => Task.CompletedTask;

        public virtual Task<Step> ExitAsync(WorkflowTrinkets trinkets, IWorkflowTaskScheduler workflowTaskScheduler) =>
            Task.FromResult(Targets.SingleOrDefault()); // There should be 0 or 1 targets
    }
}
