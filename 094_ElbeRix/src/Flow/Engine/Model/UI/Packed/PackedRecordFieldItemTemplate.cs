namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
	using Framework.Serialization;

	/// <summary>
	/// Represents the packed version of a <see cref="RecordFieldItemTemplate"/>.
	/// </summary>
	public class PackedRecordFieldItemTemplate : PackingContainer<PackedInteractionItemTemplate>
	{
		/// <summary>
		/// The label and text are stored as separate containers, and either may be null.
		/// </summary>
		PackingContainer label;
		PackingContainer text;
		/// <summary>
		/// An unset UseLargeFont stays null rather than false.
		/// </summary>
		PackedBoolean useLargeFont;

		/// <summary>
		/// Gets or sets the template for the label that is shown on top of the field.
		/// </summary>
		/// <value>The label.</value>
		public PackingContainer Label
		{
			get
			{
				return this.label;
			}
			set
			{
				this.label = value;
			}
		}

		/// <summary>
		/// Gets or sets the template for the field text itself.
		/// </summary>
		/// <value>The Text.</value>
		public PackingContainer Text
		{
			get
			{
				return this.text;
			}
			set
			{
				this.text = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the field text is drawn with a large font.
		/// </summary>
		/// <value><c>true</c> if use large font; otherwise, <c>false</c>.</value>
		public PackedBoolean UseLargeFont
		{
			get
			{
				return this.useLargeFont;
			}
			set
			{
				this.useLargeFont = value;
			}
		}
	}
}
