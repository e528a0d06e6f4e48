/*
 * Holds a numeric input's settings, linked through Parent to the input-interaction level. The
 * prompt is localized, the default value is a plain TemplateString, and AllowEmpty is stored as
 * given. The time picker container has the same shape.
 */
using ElbeRix.Framework;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers
{
	public class NumericInputItemTemplateContainer
	{

		public NumericInputItemTemplateContainer(LocalizedTemplateString prompt, TemplateString defaultValue, bool allowEmpty, InputInteractionItemTemplateContainer parent)
		{
			Prompt = prompt;
			DefaultValue = defaultValue;
			AllowEmpty = allowEmpty;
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

		public bool AllowEmpty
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
