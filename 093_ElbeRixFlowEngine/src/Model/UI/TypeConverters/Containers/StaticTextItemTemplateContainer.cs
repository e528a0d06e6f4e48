/*
 * Holds a static text item's settings: a localized text template and a Parent link to the
 * interaction level, the same two values the header item container holds.
 */
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers
{
	public class StaticTextItemTemplateContainer
	{
		public StaticTextItemTemplateContainer(LocalizedTemplateString textTemplate, InteractionItemTemplateContainer parent)
		{
			TextTemplate = textTemplate;
			Parent = parent;
		}

		public InteractionItemTemplateContainer Parent
		{
			get;
			private set;
		}
		
		public LocalizedTemplateString TextTemplate
		{
			get;
			private set;
		}
	}
}
