/*
 * Defines a numeric input step that writes one simple variable. Create resolves the prompt and
 * tries to turn the default template into a decimal. If that step throws, the item is built with
 * no default instead. Pack and the packed constructor round-trip the prompt, default and
 * AllowEmpty through PackedNumericInputItemTemplate.
 */
using System;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI
{
	public class NumericInputItemTemplate : InputInteractionItemTemplate, ICanBePacked
	{
		public LocalizedTemplateString Prompt { get; private set; }
		public TemplateString DefaultValue { get; private set; }
		public bool AllowEmpty { get; private set; }

		public NumericInputItemTemplate(string outputVariableName, LocalizedTemplateString prompt, TemplateString defaultValue, bool allowEmpty)
			: base(outputVariableName)
		{
			this.Prompt = prompt;
			this.DefaultValue = defaultValue;
			this.AllowEmpty = allowEmpty;
		}

		internal override InteractionItem Create(Runtime.ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
		{
			// Null means no default, both when no template is set and when resolution fails.
			decimal? resolvedDefaultValue = null;
			// Any exception from resolving or converting the default is swallowed here, so a
			// default that cannot become a number leaves the item without a default instead of
			// stopping it.
			try
			{
				if (DefaultValue != null)
					resolvedDefaultValue = DefaultValue.ResolveToTrinket(trinkets).Convert<NumericTrinket>().Value;
			}
			catch{}

			// The prompt is resolved outside the try, so errors in the prompt still propagate.
			return new NumericInputItem(this, this.Prompt.ResolveToString(trinkets, languageCode), resolvedDefaultValue, habitat);
		}

		public override WorkflowVariable GetOutputVariable(WorkflowVariableCollection input)
		{
			return new SimpleVariable(this.OutputVariableName);
		}

		/// <summary>
		/// AllowEmpty is packed as a plain flag, and the templates are packed through the context.
		/// </summary>
		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedNumericInputItemTemplate
			{
				Prompt = packingContext.Pack(this.Prompt),
				DefaultValue = packingContext.Pack(this.DefaultValue),
				AllowEmpty = this.AllowEmpty,
			}.WithParent(base.Pack(packingContext));
		}

		/// <summary>
		/// Restores the values written by Pack, with the inherited state coming from packed.Parent.
		/// </summary>
		public NumericInputItemTemplate(PackedNumericInputItemTemplate packed, PackingContext context)
			: base(packed.Parent, context)
		{
			this.Prompt = context.Unpack<LocalizedTemplateString>(packed.Prompt);
			this.DefaultValue = context.Unpack<TemplateString>(packed.DefaultValue);
			this.AllowEmpty = packed.AllowEmpty;
		}
	}
}
