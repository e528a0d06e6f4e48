using System;

using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI
{
	/// <summary>
	/// A <see cref="InputInteractionItemTemplate"/> that will be rendered as a check box.
	/// </summary>
	public class CheckBoxItemTemplate : InputInteractionItemTemplate, ICanBePacked
	{
		/// <summary>
		/// The prompt is stored as given, without a null substitute, so Create depends on it being
		/// non-null.
		/// </summary>
		public CheckBoxItemTemplate(string outputVariableName, LocalizedTemplateString prompt,
			TemplateString defaultValue, bool mustBeChecked) : base(outputVariableName)
		{
			Prompt = prompt;
			DefaultValue = defaultValue;
			MustBeChecked = mustBeChecked;
		}

		/// <summary>
		/// Gets the prompt text.
		/// </summary>
		public LocalizedTemplateString Prompt { get; private set; }

		/// <summary>
		/// Gets the default value.
		/// </summary>
		public TemplateString DefaultValue { get; private set; }

		/// <summary>
		/// Gets a value indicating whether the check box must be checked
		/// before the complete workflow step can be pressed.
		/// </summary>
		public bool MustBeChecked { get; private set; }

		#region implementation of IVariableProvider

		public override WorkflowVariable GetOutputVariable(WorkflowVariableCollection input)
		{
			return new SimpleVariable(OutputVariableName);
		}

		#endregion

		#region overrides

		internal override InteractionItem Create(ITrinketSpace trinkets, string languageCode,
			IInteractionItemHabitat habitat)
		{			
			bool defaultValue = false;
			// Without a default expression the box starts unchecked. A value that cannot convert
			// to a boolean is not caught here, so its exception reaches the caller.
			if (DefaultValue != null)
			{
				defaultValue = DefaultValue.ResolveToTrinket(trinkets).Convert<BooleanTrinket>().Value;
			}
			
			return new CheckBoxItem(this, Prompt.ResolveToString(trinkets, languageCode),
				defaultValue, habitat);
		}

		#endregion

		#region packing

		public PackingContainer Pack(PackingContext context)
		{
			return new PackedCheckBoxItemTemplate()
			{
				Prompt = context.Pack(Prompt),
				DefaultValue = context.Pack(DefaultValue),
				MustBeChecked = MustBeChecked
			}.WithParent(base.Pack(context));
		}

		public CheckBoxItemTemplate(PackedCheckBoxItemTemplate packed, PackingContext context)
			: base(packed.Parent, context)
		{
			Prompt = context.Unpack<LocalizedTemplateString>(packed.Prompt);
			DefaultValue = context.Unpack<TemplateString>(packed.DefaultValue);
			MustBeChecked = packed.MustBeChecked;
		}

		#endregion
	}
}
