/*
 * Builds the signature control for a step and reshapes the value stored under its target variable.
 * CreateAsync reads any earlier value for Target from history, converts it to a byte array and
 * passes it to the control along with the resolved prompt. ExitAsync fails when Target holds
 * nothing, and SaveStateAsync replaces the stored value with a proxy chosen by its resolved type.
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
	public class SignatureFactory : ControlFactory
	{
		#region Target

		/// <summary>
		/// Target is the variable name that the value of this control should placed into 
		/// when the current step is exiting.
		/// </summary>
		public string Target
		{
			get;
			set;
		}

		#endregion

		#region Prompt

		/// <summary>
		/// Prompt of this Control.
		/// </summary> 
		public MultilanguageString Prompt
		{
			get { return this.prompt; }
			set { this.prompt = value; }
		}

		private MultilanguageString prompt = new MultilanguageString();

		#endregion

		#region EnterAsync

		public override async Task EnterAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
		}
		#endregion

		#region CreateAsync

		public override async Task<Control> CreateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
			if (trinkets == null)
				throw new ArgumentNullException("trinkets");

			byte[] value = null;
			TrinketProxy trinketProxy;

			// Only the history lookup feeds Value, so on a step with no earlier value for Target
			// the control starts with Value null.
			if (trinkets.TryGetHistoryValue(this.Target, out trinketProxy))
				value = (byte[])TrinketConvert.Convert<BinaryStreamTrinket>(await trinketProxy.ResolveAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false)).ToNativeType();

			ElbeRix.Flow.Common.Step.Controls.Signature control =
				new ElbeRix.Flow.Common.Step.Controls.Signature
				{
					Target = this.Target,
					Prompt = await this.Prompt.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false),
					Value = value
				};

			return control;
		}
		#endregion

		#region ExitAsync

		public override async Task ExitAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
			// Leaving the step without any value stored under Target throws, so a step with this
			// control cannot exit unsigned.
			if (!trinkets.ContainsKey(this.Target))
				throw new InvalidOperationException("Missing value.");
		}

		#endregion

		#region SaveStateAsync

		public override async Task SaveStateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
			TrinketProxy trinketProxy;

			if (trinkets.TryGetValue(this.Target, out trinketProxy))
			{
				Trinket trinket = await trinketProxy.ResolveAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false);

				// A string value must parse as a Guid (Guid.Parse throws otherwise) and is
				// replaced by a future for that Guid; binary streams become records, records are
				// kept as they are, and any other type throws.
				if (trinket is StringTrinket)
					trinkets[this.Target] = new TrinketFuture(Guid.Parse(trinket.ToString()));
				else if (trinket is RecordTrinket)
					trinkets[this.Target] = (TrinketProxy) trinket;
				else if (trinket is BinaryStreamTrinket)
					trinkets[this.Target] = (TrinketProxy) TrinketConvert.Convert<RecordTrinket>(trinket);
				else
					throw new InvalidOperationException();
			}
		}
		#endregion
	}
}
