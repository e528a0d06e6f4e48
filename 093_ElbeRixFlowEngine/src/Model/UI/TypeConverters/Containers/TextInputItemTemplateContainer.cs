/*
 * Holds a text input's settings, each assigned once by a ten-argument constructor and linked
 * through Parent to the input-interaction level. The prompt and default value are both localized,
 * unlike the TemplateString defaults of the numeric and time containers. It also holds six
 * behaviour flags and a keyboard type.
 */
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers
{
	public class TextInputItemTemplateContainer
	{
		/// <summary>
		/// The six bool arguments run back to back from allowEmpty to passwordMask, so a swapped
		/// pair still compiles; callers have to follow this exact order.
		/// </summary>
		public TextInputItemTemplateContainer(LocalizedTemplateString prompt, LocalizedTemplateString defaultValue, bool allowEmpty, bool multiline, bool forceUppercase, bool enableSuggestions, bool autoTrim, bool passwordMask, InputKeyboardType keyboardType, InputInteractionItemTemplateContainer parent)
		{
			Prompt = prompt;
			DefaultValue = defaultValue;
			AllowEmpty = allowEmpty;
			Multiline = multiline;
			ForceUppercase = forceUppercase;
			EnableSuggestions = enableSuggestions;
			AutoTrim = autoTrim;
			PasswordMask = passwordMask;
			KeyboardType = keyboardType;
			Parent = parent;
		}

		public LocalizedTemplateString Prompt
		{
			get;
			private set;
		}

		public LocalizedTemplateString DefaultValue
		{
			get;
			private set;
		}

		public bool AllowEmpty
		{
			get;
			private set;
		}

		public bool Multiline
		{
			get;
			private set;
		}
		
		public bool ForceUppercase
		{
			get;
			private set;
		}

		public bool EnableSuggestions
		{
			get;
			private set;
		}

		public bool AutoTrim
		{
			get;
			private set;
		}

		public bool PasswordMask
		{
			get;
			private set;
		}

		public InputKeyboardType KeyboardType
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
