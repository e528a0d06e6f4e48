namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
	using Framework.Serialization;

	/// <summary>
	/// Represents the packed version of a <see cref="ElbeRix.Flow.Engine.Model.UI.LocationInputItemTemplate"/>.
	/// </summary>
	public class PackedLocationInputItemTemplate : PackingContainer<PackedInputInteractionItemTemplate>
	{
		/// <summary>
		/// All four members start null and nothing here enforces that any of them is set.
		/// </summary>
		PackingContainer prompt;
		PackingContainer defaultValue;
		/// <summary>
		/// The failure text and the allow failure flag are set on their own, so failure text may be
		/// present while the flag is unset or false.
		/// </summary>
		PackingContainer failureText;
		PackedBoolean allowFailure;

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
		/// Gets or sets the template for location retrieval failure.
		/// </summary>
		/// <value>Text template.</value>
		public PackingContainer FailureText
		{
			get
			{
				return this.failureText;
			}
			set
			{
				this.failureText = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether user is allowed to mark unretrieved location.
		/// </summary>
		/// <value><c>true</c> if allow failure; otherwise, <c>false</c>.</value>
		public PackedBoolean AllowFailure
		{
			get
			{
				return this.allowFailure;
			}
			set
			{
				this.allowFailure = value;
			}
		}
	}
}
