/*
 * Holds a time picker's settings, the same shape as the numeric input container: a localized
 * prompt, a plain TemplateString default, an AllowEmpty flag and a Parent link to the
 * input-interaction level.
 */
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers
{
	public class TimePickerItemTemplateContainer
	{
		
		public TimePickerItemTemplateContainer(LocalizedTemplateString prompt, TemplateString defaultValue, bool allowEmpty, InputInteractionItemTemplateContainer parent)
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
