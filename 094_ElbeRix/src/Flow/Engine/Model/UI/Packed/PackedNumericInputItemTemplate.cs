namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
	using Framework.Serialization;

	/// <summary>
	/// Represents the packed version of a numeric input item template.
	/// </summary>
	public class PackedNumericInputItemTemplate : PackingContainer<PackedInputInteractionItemTemplate>
	{
		/// <summary>
		/// The default value is a container expression, and nothing here checks it against
		/// AllowEmpty or against any numeric range.
		/// </summary>
		PackingContainer prompt;
		PackingContainer defaultValue;
		PackedBoolean allowEmpty;

		/// <summary>
		/// Gets or sets the template for the dialog prompt.
		/// </summary>
		/// <value>The Text template.</value>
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
		/// <value>The expression.</value>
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
	}
}
