/*
 * Sets up a control that runs an external command and expects its result in the Target variable.
 * CreateAsync resolves the button text for the first matching language, plus the command and its
 * arguments, into plain strings. Target, Value and AfterReadAction are copied unchanged. ExitAsync
 * requires Target to exist. SaveStateAsync then converts Target to a string trinket.
 */
using ElbeRix.Connector.Data;
using ElbeRix.Flow.Common.Step;
using ElbeRix.Flow.Common.Step.Controls;
using ElbeRix.Workflow.Language;
using ElbeRix.Workflow.Trinkets;
using ElbeRix.Workflow.Variables;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
namespace ElbeRix.Workflow.Factories
{
	public class ExternalApplicationInputFactory : ControlFactory
	{
		private MultilanguageString buttonText;
		public string Target
		{
			get;
			set;
		}
		public string Value
		{
			get;
			set;
		}
		public VariableString ButtonCommand
		{
			get;
			set;
		}
		public VariableString CommandArgs
		{
			get;
			set;
		}
		public ExternalAppAfterReadAction AfterReadAction
		{
			get;
			set;
		}
		public MultilanguageString ButtonText
		{
			get
			{
				return this.buttonText;
			}
			set
			{
				this.buttonText = value;
			}
		}
		public ExternalApplicationInputFactory()
		{
			this.buttonText = new MultilanguageString();
		}
		public async override Task EnterAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
		}
		public async override Task<ElbeRix.Flow.Common.Step.Controls.Control> CreateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
			// Because the method is async, this exception reaches the caller through the returned
			// task, not as a synchronous throw.
			if (trinkets == null)
			{
				throw new ArgumentNullException("trinkets");
			}
			return new ExternalApplicationInput
			{
				ButtonText = await this.ButtonText.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false),
				Target = this.Target,
				ButtonCommand = await this.ButtonCommand.ResolveToStringAsync(trinkets, workflowTaskScheduler),
				Value = this.Value,
				CommandArgs = await this.CommandArgs.ResolveToStringAsync(trinkets, workflowTaskScheduler),
				AfterReadAction = this.AfterReadAction
			};
		}
		public async override Task ExitAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
			// Leaving the step fails when nothing was ever stored under Target. Only presence is
			// checked, not the content.
			if (!trinkets.ContainsKey(this.Target))
			{
				throw new InvalidOperationException("Missing value.");
			}
		}
		public async override Task SaveStateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
			TrinketProxy trinketProxy;
			// A missing target is skipped here without error, unlike in ExitAsync. A present one
			// is resolved and converted to a StringTrinket.
			if (trinkets.TryGetValue(this.Target, out trinketProxy))
			{
				trinkets[this.Target] = TrinketConvert.Convert<StringTrinket>(await trinketProxy.ResolveAsync(trinkets, workflowTaskScheduler));
			}
		}
	}
}
