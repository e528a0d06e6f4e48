namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
	using Framework.Serialization;

	/// <summary>
	/// Represents the packed version of a <see cref="TimePickerItemTemplate"/>.
	/// </summary>
	public class PackedTimePickerItemTemplate : PackingContainer<PackedInputInteractionItemTemplate>
	{
		/// <summary>
		/// The fields match the numeric input template, with a prompt, a default expression and an
		/// AllowEmpty flag, but the classes share no base for them.
		/// </summary>
		PackingContainer prompt;
		PackingContainer defaultValue;
		PackedBoolean allowEmpty;

		/// <summary>
		/// Gets or sets the template for dialog prompt.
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
		/// Gets or sets a value indicating whether does allow empty time picker value.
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
	}
}
