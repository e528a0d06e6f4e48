/*
 * Holds a header item's settings: a localized text template and a Parent link to the shared
 * interaction settings. Both properties are get-only and are assigned only in the constructor.
 */
using ElbeRix.Framework;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers
{
	public class HeaderItemTemplateContainer
	{
		public HeaderItemTemplateContainer(LocalizedTemplateString textTemplate, InteractionItemTemplateContainer parent)
		{
			TextTemplate = textTemplate;
			Parent = parent;
		}

		public LocalizedTemplateString TextTemplate
		{
			get;
		}

		public InteractionItemTemplateContainer Parent
		{
			get;
		}
	}

}
