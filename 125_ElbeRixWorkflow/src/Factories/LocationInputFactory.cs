/*
 * Builds a location input control for a workflow step: CreateAsync resolves the failure and prompt
 * texts against the current trinkets and fills the control's value from any history entry stored
 * under Target. EnterAsync, ExitAsync and SaveStateAsync do nothing, so this factory only builds
 * the control and checks nothing on leaving the step.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Connector.Data;
using ElbeRix.Flow.Common.Step;
using ElbeRix.Flow.Common.Step.Controls;
using ElbeRix.Workflow.Language;
using ElbeRix.Workflow.Trinkets;
using ElbeRix.Workflow.Variables;


namespace ElbeRix.Workflow.Factories
{
	/// <summary>
	/// Defines a location input form.
	/// </summary>
	public class LocationInputFactory : ControlFactory
	{
		private MultilanguageString text = new MultilanguageString();
		private MultilanguageString failureText = new MultilanguageString();

		public MultilanguageString Text { get { return text; } set { text = value; } }
		public MultilanguageString FailureText { get { return failureText; } set { failureText = value; } }
		public bool AllowFailure { get; set; }
		public string Target { get; set; }

		public async override Task EnterAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{

		}

		public async override Task<Control> CreateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
			if (trinkets == null) { throw new ArgumentNullException("trinkets"); }

			// When no history value exists under Target, the control gets the Value of a freshly
			// created StringTrinket.
			var currentValue = new StringTrinket();
			if (trinkets.TryGetHistoryValue(Target, out TrinketProxy value))
			{
				// The history value is converted to a StringTrinket whatever type it was stored
				// as, so it reaches the control as a string.
				currentValue = (await value.ResolveAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false)).Convert<StringTrinket>();
			}
			var locationInput = new LocationInput()
			{
				AllowFailure = AllowFailure,
				FailureText = await FailureText.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false),
				Text = await Text.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false),
				Target = Target,
				Value = currentValue.Value
			};

			return locationInput;
		}

		public async override Task ExitAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
		}

		/// <summary>
		/// Nothing derived is written here; CreateAsync reads history directly under the plain
		/// Target name, unlike list selection's extra keys.
		/// </summary>
		public async override Task SaveStateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
		}
	}
}
