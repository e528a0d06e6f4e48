/*
 * Holds a record field item's settings: localized label and text templates, a UseLargeFont flag,
 * and a Parent link straight to the interaction level, with no input level between. All are set
 * once in the constructor.
 */
using ElbeRix.Framework;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers
{
	public class RecordFieldItemTemplateContainer
	{

		public RecordFieldItemTemplateContainer(LocalizedTemplateString label, LocalizedTemplateString text, bool useLargeFont, InteractionItemTemplateContainer parent)
		{
			Label = label;
			Text = text;
			UseLargeFont = useLargeFont;
			Parent = parent;
		}

		public LocalizedTemplateString Label
		{
			get;
			private set;
		}

		public LocalizedTemplateString Text
		{
			get;
			private set;
		}

		public bool UseLargeFont
		{
			get;
			private set;
		}

		public InteractionItemTemplateContainer Parent
		{
			get;
			private set;
		}
	}
	
}
