namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
	using Framework.Serialization;

	/// <summary>
	/// Represents the packed version of a menu selection item template.
	/// </summary>
	public class PackedMenuSelectionItemTemplate : PackingContainer<PackedInputInteractionItemTemplate>
	{
		/// <summary>
		/// The menu keeps the prompt, default value and row text as containers, but the key field
		/// id and source as plain PackedString values.
		/// </summary>
		PackingContainer prompt;
		PackingContainer defaultValue;
		PackingContainer rowText;
		/// <summary>
		/// HasEmptyOption and AllowEmptyOption are separate flags, and nothing here keeps them
		/// consistent with each other or with EmptyOptionText.
		/// </summary>
		PackedBoolean hasEmptyOption;
		PackedBoolean allowEmptyOption;
		/// <summary>
		/// It can be set even when both empty option flags are null or false.
		/// </summary>
		PackingContainer emptyOptionText;
		/// <summary>
		/// The key field id is stored as given, with no check against the fields that the source
		/// produces.
		/// </summary>
		PackedString keyFieldId;
		PackedString source;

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
		/// Gets or sets the expression that evaluates the default value.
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
		/// Gets or sets the template for MenuRow class to present the options.
		/// </summary>
		/// <value>Text template.</value>
		public PackingContainer RowText
		{
			get
			{
				return this.rowText;
			}
			set
			{
				this.rowText = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the inputted text to search for is empty string.
		/// </summary>
		/// <value><c>true</c> if has empty option; otherwise, <c>false</c>.</value>
		public PackedBoolean HasEmptyOption
		{
			get
			{
				return this.hasEmptyOption;
			}
			set
			{
				this.hasEmptyOption = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether empty value is allowed.
		/// </summary>
		/// <value><c>true</c> if allow empty option; otherwise, <c>false</c>.</value>
		public PackedBoolean AllowEmptyOption
		{
			get
			{
				return this.allowEmptyOption;
			}
			set
			{
				this.allowEmptyOption = value;
			}
		}

		/// <summary>
		/// Gets or sets the template for the option of empty value.
		/// </summary>
		/// <value>Text template.</value>
		public PackingContainer EmptyOptionText
		{
			get
			{
				return this.emptyOptionText;
			}
			set
			{
				this.emptyOptionText = value;
			}
		}

		/// <summary>
		/// Gets or sets the key field identifier.
		/// </summary>
		/// <value>The key field identifier.</value>
		public PackedString KeyFieldId
		{
			get
			{
				return this.keyFieldId;
			}
			set
			{
				this.keyFieldId = value;
			}
		}

		/// <summary>
		/// Gets or sets the source expression that is evaluated to an array of items.
		/// </summary>
		/// <value>The source expression.</value>
		public PackedString Source
		{
			get
			{
				return this.source;
			}
			set
			{
				this.source = value;
			}
		}
	}
}
