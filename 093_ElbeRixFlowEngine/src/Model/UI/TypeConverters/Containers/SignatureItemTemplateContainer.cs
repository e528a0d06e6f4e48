/*
 * Holds a signature input's settings: only a localized prompt, with Parent linking to the
 * input-interaction level that holds the output variable name.
 */
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers
{
	public class SignatureItemTemplateContainer
	{
		public SignatureItemTemplateContainer(LocalizedTemplateString prompt, InputInteractionItemTemplateContainer parent)
		{
			Prompt = prompt;
			Parent = parent;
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
