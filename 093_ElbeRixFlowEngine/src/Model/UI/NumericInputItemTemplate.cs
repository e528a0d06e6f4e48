/*
 * Describes a numeric input field whose entered value is stored in one scalar output variable.
 * Create resolves the prompt for the requested language, turns the default template into a
 * nullable decimal, evaluates the hide condition and hands these to a NumericInputItem. Prompt,
 * DefaultValue and AllowEmpty go through Pack and come back through the packed constructor, or are
 * copied from a type converter container.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI
{
	public class NumericInputItemTemplate : InputInteractionItemTemplate, ICanBePacked, ITypeConvertable
	{
		public NumericInputItemTemplate(string outputVariableName, LocalizedTemplateString prompt, TemplateString defaultValue, bool allowEmpty, ReloadMergeStrategy reloadMergeStrategy) : base(outputVariableName, reloadMergeStrategy)
		{
			this.Prompt = prompt;
			this.DefaultValue = defaultValue;
			this.AllowEmpty = allowEmpty;
		}

		public override async Task<InteractionItem> Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
		{
			decimal? defaultValue;
			// Any failure while resolving or converting the default is swallowed and gives no
			// default. A default text that won't convert to a number therefore produces an empty
			// field instead of aborting item creation. A null DefaultValue also yields null.
			try
			{
				if (DefaultValue != null)
				{
					var valueTrinket = await this.DefaultValue.ResolveToTrinket(trinkets);
					defaultValue = valueTrinket.ConvertToNumericTrinket().Value;
				}
				else
				{
					defaultValue = null;
				}
			}
			catch
			{
				defaultValue = null;
			}
			string prompt = await this.Prompt.ResolveToString(trinkets, languageCode);
			var value = defaultValue;
			bool isHidden = await ConditionToHideTemplate.IsTruthy(trinkets);
			return new NumericInputItem(this, prompt, value, isHidden, habitat);
		}

		public LocalizedTemplateString Prompt { get; private set; }

		public TemplateString DefaultValue { get; private set; }

		public bool AllowEmpty { get; private set; }

		/// <summary>
		/// The output is a scalar named OutputVariableName whatever the input collection holds.
		/// </summary>
		public override WorkflowVariable GetOutputVariable(WorkflowVariableCollection input)
		{
			return new SimpleVariable(OutputVariableName);
		}

		public override IEnumerable<string> GetNamesOfUsedVariables()
		{
			foreach (string item in ConditionToHideTemplate.GetNamesOfUsedVariables()) yield return item;
			foreach (string item in Prompt.GetNamesOfUsedVariables()) yield return item;
			foreach (string item in DefaultValue.GetNamesOfUsedVariables()) yield return item;
		}

		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedNumericInputItemTemplate
			{
				Prompt = packingContext.Pack(this.Prompt),
				DefaultValue = packingContext.Pack(this.DefaultValue),
				AllowEmpty = this.AllowEmpty
			}.WithParent(base.Pack(packingContext));
		}

		/// <summary>
		/// Public counterpart of Pack: each property is read from the packed field of the same
		/// name, and both templates are unpacked through the context.
		/// </summary>
		public NumericInputItemTemplate(PackedNumericInputItemTemplate packed, PackingContext context) : base(packed.Parent, context)
		{
			this.Prompt = context.Unpack<LocalizedTemplateString>(packed.Prompt);
			this.DefaultValue = context.Unpack<TemplateString>(packed.DefaultValue);
			this.AllowEmpty = packed.AllowEmpty;
		}

		internal NumericInputItemTemplate(NumericInputItemTemplateContainer container, PackingContext context) : base(container.Parent, context)
		{
			this.Prompt = container.Prompt;
			this.DefaultValue = container.DefaultValue;
			this.AllowEmpty = container.AllowEmpty;
		}
	}
}
