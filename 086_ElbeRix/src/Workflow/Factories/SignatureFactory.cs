/*
 * Builds a signature control for a workflow step and turns the captured value into its stored
 * form. CreateAsync seeds the control with the byte array last recorded in history under Target.
 * SaveStateAsync rewrites whatever the step left under Target, and ExitAsync refuses to leave the
 * step while Target has no value.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Common.Step.Controls;
using ElbeRix.Connector.Data;
using ElbeRix.Workflow.Language;
using ElbeRix.Workflow.Trinkets;
using ElbeRix.Workflow.Variables;

namespace ElbeRix.Workflow.Factories
{
	public class SignatureFactory : ControlFactory
	{
		private MultilanguageString prompt = new MultilanguageString();

		public string Target
		{
			get;
			set;
		}

		public MultilanguageString Prompt
		{
			get
			{
				return this.prompt;
			}
			set
			{
				this.prompt = value;
			}
		}

		public override async Task EnterAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
		}

		public override async Task<Control> CreateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
			if (trinkets == null)
			{
				throw new ArgumentNullException("trinkets");
			}
			// Stays null when history holds nothing for Target, so the control then starts without
			// a signature.
			byte[] currentValue = null;
			TrinketProxy currentValueProxy;
			if (trinkets.TryGetHistoryValue(Target, out currentValueProxy))
			{
				Trinket trinket = await currentValueProxy.ResolveAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false);
				// The history value is converted to a binary stream trinket, and its native form
				// is cast to a byte array before it goes to the control.
				currentValue = (byte[])TrinketConvert.Convert<BinaryStreamTrinket>(trinket).ToNativeType();
			}
			return new Signature
			{
				Target = Target,
				Prompt = await Prompt.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false),
				Value = currentValue
			};
		}

		public override async Task ExitAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
			// Target must already be set here, because SaveStateAsync only rewrites an existing
			// entry and never creates one.
			if (!trinkets.ContainsKey(Target))
			{
				throw new InvalidOperationException("Missing value.");
			}
		}

		public override async Task SaveStateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
			TrinketProxy currentValueProxy;
			if (trinkets.TryGetValue(Target, out currentValueProxy))
			{
				Trinket currentValue = await currentValueProxy.ResolveAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false);
				// Three shapes are accepted: a binary stream becomes a record, a record is kept as
				// it is, and a string is parsed as a GUID and wrapped in a TrinketFuture.
				// Guid.Parse throws FormatException when the string is not a GUID, and any other
				// trinket type throws InvalidOperationException.
				if (currentValue is BinaryStreamTrinket)
				{
					trinkets[Target] = TrinketConvert.Convert<RecordTrinket>(currentValue);
					return;
				}
				if (currentValue is RecordTrinket)
				{
					trinkets[Target] = currentValue;
					return;
				}
				if (currentValue is StringTrinket)
				{
					trinkets[Target] = new TrinketFuture(Guid.Parse(currentValue.ToString()));
					return;
				}
				throw new InvalidOperationException();
			}
		}
	}
}
