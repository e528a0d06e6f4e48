namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
	using Framework.Serialization;

	/// <summary>
	/// Represents the packed version of a text input item template.
	/// </summary>
	public class PackedTextInputItemTemplate : PackingContainer<PackedInputInteractionItemTemplate>
	{
		/// <summary>
		/// All nine members start null, so a flag that was never set stays null rather than false.
		/// </summary>
		PackingContainer prompt;
		PackingContainer defaultValue;
		/// <summary>
		/// AllowEmpty, AutoTrim and ForceUppercase are stored on their own, and no combined rule
		/// between them is applied in this class.
		/// </summary>
		PackedBoolean allowEmpty;
		PackedBoolean multiline;
		PackedBoolean forceUppercase;
		PackedBoolean enableSuggestions;
		PackedBoolean autoTrim;
		/// <summary>
		/// PasswordMask and Multiline are independent flags, and nothing here stops both from being
		/// set.
		/// </summary>
		PackedBoolean passwordMask;
		/// <summary>
		/// The keyboard type is free text, and nothing here checks it against a fixed set of
		/// values.
		/// </summary>
		PackedString keyboardType;

		/// <summary>
		/// Gets or sets the template for the dialog prompt.
		/// </summary>
		/// <value>Text template.</value>
		public PackingContainer Prompt
		{
			get
			{
				return this.prompt;
			}
			set
			{
				this.prompt = value;
			}
		}

		/// <summary>
		/// Gets or sets the expression for default value.
		/// </summary>
		/// <value>Expression.</value>
		public PackingContainer DefaultValue
		{
			get
			{
				return this.defaultValue;
			}
			set
			{
				this.defaultValue = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether empty value is allowed.
		/// </summary>
		/// <value><c>true</c> if allow empty; otherwise, <c>false</c>.</value>
		public PackedBoolean AllowEmpty
		{
			get
			{
				return this.allowEmpty;
			}
			set
			{
				this.allowEmpty = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this
		/// <see cref="PackedTextInputItemTemplate"/> is multiline.
		/// </summary>
		/// <value><c>true</c> if multiline; otherwise, <c>false</c>.</value>
		public PackedBoolean Multiline
		{
			get
			{
				return this.multiline;
			}
			set
			{
				this.multiline = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether force input to uppercase.
		/// </summary>
		/// <value><c>true</c> if force uppercase; otherwise, <c>false</c>.</value>
		public PackedBoolean ForceUppercase
		{
			get
			{
				return this.forceUppercase;
			}
			set
			{
				this.forceUppercase = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether enable suggestions.
		/// </summary>
		/// <value><c>true</c> if enable suggestions; otherwise, <c>false</c>.</value>
		public PackedBoolean EnableSuggestions
		{
			get
			{
				return this.enableSuggestions;
			}
			set
			{
				this.enableSuggestions = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether auto trim leading and trailing spaces.
		/// </summary>
		/// <value><c>true</c> if auto trim; otherwise, <c>false</c>.</value>
		public PackedBoolean AutoTrim
		{
			get
			{
				return this.autoTrim;
			}
			set
			{
				this.autoTrim = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether password mask.
		/// </summary>
		/// <value><c>true</c> if password mask; otherwise, <c>false</c>.</value>
		public PackedBoolean PasswordMask
		{
			get
			{
				return this.passwordMask;
			}
			set
			{
				this.passwordMask = value;
			}
		}

		/// <summary>
		/// Gets or sets the keyboard type.
		/// </summary>
		/// <value>The type of the keyboard.</value>
		public PackedString KeyboardType
		{
			get
			{
				return this.keyboardType;
			}
			set
			{
				this.keyboardType = value;
			}
		}
	}
}
