/*
 * Holds a location input's settings, linked through Parent to the input-interaction level: a
 * localized prompt and failure text, a plain TemplateString default value, and an AllowFailure
 * flag.
 */
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers
{
	public class LocationInputItemTemplateContainer
	{
		/// <summary>
		/// Nothing here ties failureText to allowFailure, so a failure text is stored even when
		/// allowFailure is false.
		/// </summary>
		public LocationInputItemTemplateContainer(LocalizedTemplateString prompt, TemplateString defaultValue, LocalizedTemplateString failureText, bool allowFailure, InputInteractionItemTemplateContainer parent)
		{
			Prompt = prompt;
			DefaultValue = defaultValue;
			FailureText = failureText;
			AllowFailure = allowFailure;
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

		public LocalizedTemplateString FailureText
		{
			get;
			private set;
		}
		
		public bool AllowFailure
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
