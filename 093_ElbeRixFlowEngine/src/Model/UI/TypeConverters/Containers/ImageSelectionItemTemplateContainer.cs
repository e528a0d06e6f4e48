/*
 * Holds an image selection item's settings, each assigned once by the constructor and linked
 * through Parent to the input-interaction level. The item text and prompt are localized templates,
 * while the image source and default selection are plain TemplateString values.
 */
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers
{
	public class ImageSelectionItemTemplateContainer
	{
		/// <summary>
		/// Arguments are stored as given with no null checks, so a null template or source reaches
		/// every reader of these properties unchanged.
		/// </summary>
		public ImageSelectionItemTemplateContainer(VariableUsage source, bool multiSelect, LocalizedTemplateString itemTextTemplate, TemplateString imageSourceTemplate, TemplateString defaultSelectionExpression, LocalizedTemplateString prompt, InputInteractionItemTemplateContainer parent)
		{
			Source = source;
			MultiSelect = multiSelect;
			ItemTextTemplate = itemTextTemplate;
			ImageSourceTemplate = imageSourceTemplate;
			DefaultSelectionExpression = defaultSelectionExpression;
			Prompt = prompt;
			Parent = parent;
		}

		public string OutputVariableName
		{
			get;
			private set;
		}

		public VariableUsage Source
		{
			get;
			private set;
		}
		
		public bool MultiSelect
		{
			get;
			private set;
		}

		public LocalizedTemplateString ItemTextTemplate
		{
			get;
			private set;
		}

		public TemplateString ImageSourceTemplate
		{
			get;
			private set;
		}

		public TemplateString DefaultSelectionExpression
		{
			get;
			private set;
		}

		public LocalizedTemplateString Prompt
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
