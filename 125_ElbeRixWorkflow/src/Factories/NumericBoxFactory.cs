/*
 * Builds a numeric input box whose starting value weighs a configured default against the user's
 * earlier entry. CreateAsync records the current default under Target plus "_default". A later
 * visit can then tell whether the default has changed since the value in history was entered.
 * SaveStateAsync converts the entered value to a number, and ExitAsync requires one to be present.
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
	public class NumericBoxFactory : ControlFactory
	{
		private MultilanguageString prompt = new MultilanguageString();
		private VariableString defaultValue = new VariableString();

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

		public VariableString DefaultValue
		{
			get
			{
				return this.defaultValue;
			}
			set
			{
				this.defaultValue = value;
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
			NumericTrinket currentDefaultValue = null;
			string defaultValueString = await DefaultValue.ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false);
			// A blank or unparsable default counts as no default.
			if (string.IsNullOrEmpty(defaultValueString) || !NumericTrinket.TryParse(defaultValueString, out currentDefaultValue))
			{
				currentDefaultValue = null;
			}
			NumericTrinket currentDefaultValueFromHistory = null;
			TrinketProxy historyDefaultValueProxy;
			if (trinkets.TryGetHistoryValue(Target + "_default", out historyDefaultValueProxy))
			{
				Trinket trinket = await historyDefaultValueProxy.ResolveAsync(trinkets, workflowTaskScheduler);
				currentDefaultValueFromHistory = TrinketConvert.Convert<NumericTrinket>(trinket);
			}
			if (currentDefaultValue != null)
			{
				// The default is stored for the comparison on a later visit; a null default is not
				// written.
				trinkets[Target + "_default"] = currentDefaultValue;
			}
			NumericTrinket currentValue = currentDefaultValue;
			// The earlier entry is used when no default was remembered or the default is
			// unchanged. With a remembered default of 5 and an entry of 7, a default that is still
			// 5 shows 7, but a new default of 10 shows 10.
			if (currentDefaultValueFromHistory == null || currentDefaultValueFromHistory.Equals(currentDefaultValue))
			{
				TrinketProxy currentValueProxy;
				if (trinkets.TryGetHistoryValue(Target, out currentValueProxy))
				{
					Trinket trinket = await currentValueProxy.ResolveAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false);
					currentValue = TrinketConvert.Convert<NumericTrinket>(trinket);
				}
			}
			return new NumericBox
			{
				Target = Target,
				Value = ((currentValue != null) ? new decimal?(currentValue.Value) : null),
				Prompt = await Prompt.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false)
			};
		}

		public override async Task ExitAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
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
				// Whatever the box stored under Target is replaced by its numeric form, so later
				// steps read a NumericTrinket; nothing happens when Target is absent.
				trinkets[Target] = TrinketConvert.Convert<NumericTrinket>(await currentValueProxy.ResolveAsync(trinkets, workflowTaskScheduler));
			}
		}
	}
}
