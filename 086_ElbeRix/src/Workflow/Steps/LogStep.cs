/*
 * Logs by building a WorkflowTask from the current execution and step and handing it to the task
 * scheduler, then moves on to the single target, if any. The task's arguments are a snapshot of
 * the referenced variables. The reference list comes from either constructor or the serialized
 * References property.
 */
using System;
using ElbeRix.Workflow.Variables;
using ElbeRix.Connector.Data;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Workflow;
using Cirrious.MvvmCross.ViewModels;
using System.Xml.Serialization;
using ElbeRix.Workflow.Trinkets;
using Newtonsoft.Json;
using ElbeRix.Flow.Common.Step;

namespace ElbeRix.Workflow.Steps
{
	[Serializable]
	public class LogStep : Step
	{

		private List<WorkflowVariableReference> inputReferences;

		public LogStep()
		{
			inputReferences = new List<WorkflowVariableReference>();
		}

		public LogStep(IEnumerable<WorkflowVariableReference> references)
		{
			if(references == null) {
				throw new ArgumentNullException("references");
			}
			// Copies the sequence, so later changes to the caller's collection do not reach the
			// step.
			inputReferences = references.ToList();
		}

		[XmlElement("References")]
		[JsonProperty("References")]
		public List<WorkflowVariableReference> InputReferences
		{
			get
			{
				return inputReferences;
			}
			set
			{
				inputReferences = value;
			}

		}

		public override async Task<Step> ExitAsync (WorkflowTrinkets trinkets, IWorkflowTaskScheduler workflowTaskScheduler)
		{
			if (trinkets == null) {
				throw new ArgumentNullException ("trinkets");
			}

			// Arguments holds each reference flattened against the current trinkets, keyed by its
			// ToString text. Two references with the same text make ToDictionary throw.
			var task = new WorkflowTask {
				Guid = Guid.NewGuid (),
				ClientTimestamp = DateTime.Now,
				StepInstanceGuid = trinkets.CurrentStep.StepInstanceGuid,
				ExecutionGuid = trinkets.CurrentExecution.ExecutionId,
				StepGuid = this.Guid,
				Arguments = new WorkflowTrinkets (inputReferences.Cast<TrinketProxy> ().ToDictionary (x => x.ToString (), x => x.Flatten (trinkets))),
				WorkflowGuid = trinkets.CurrentExecution.WorkflowId,
				WorkflowTitle = trinkets.CurrentExecution.WorkflowName,
				IsReversible = this.IsReversible,
				Description = trinkets.CurrentExecution.DisplayName,
				StepName = this.Name,
				Path = trinkets.CurrentExecution.WorkflowId + "/" + trinkets.Path

			};

			await workflowTaskScheduler.BeginAsync(task).ConfigureAwait(false);

			return Targets.SingleOrDefault(); // There should be 0 or 1 targets
		}
	}
}
