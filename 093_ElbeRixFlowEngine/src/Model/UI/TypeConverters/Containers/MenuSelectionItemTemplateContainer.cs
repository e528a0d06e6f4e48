/*
 * Holds a menu selection item's settings, each assigned once and linked through Parent to the
 * input-interaction level. These are the prompt, default value and row text templates, the
 * VariableUsage source, a plain string key field id, and three empty-option settings.
 */
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers
{
	public class MenuSelectionItemTemplateContainer
	{
		/// <summary>
		/// hasEmptyOption and allowEmptyOption are adjacent bools stored independently. The
		/// constructor accepts all four combinations and leaves what each one means to the code
		/// that reads them.
		/// </summary>
		public MenuSelectionItemTemplateContainer(LocalizedTemplateString prompt, TemplateString defaultValue, LocalizedTemplateString rowText, bool hasEmptyOption, bool allowEmptyOption, LocalizedTemplateString emptyOptionText, string keyFieldId, VariableUsage source, InputInteractionItemTemplateContainer parent)
		{
			Prompt = prompt;
			DefaultValue = defaultValue;
			RowText = rowText;
			HasEmptyOption = hasEmptyOption;
			AllowEmptyOption = allowEmptyOption;
			EmptyOptionText = emptyOptionText;
			KeyFieldId = keyFieldId;
			Source = source;
			Parent = parent;
		}

		public LocalizedTemplateString Prompt
		{
			get;
			private set;
		}

		public TemplateString DefaultValue
		{
			get;
			private set;
		}

		public LocalizedTemplateString RowText
		{
			get;
			private set;
		}

		public bool HasEmptyOption 
		{
			get;
			private set;
		}

		public bool AllowEmptyOption
		{
			get;
			private set;
		}

		public LocalizedTemplateString EmptyOptionText
		{
			get;
			private set;
		}

		
		public string KeyFieldId
		{
			get;
			private set;
		}
		
		public VariableUsage Source
		{
			get;
			private set;
		}
		
		public InputInteractionItemTemplateContainer Parent
		{
			get;
			private set;
		}

	}
}
