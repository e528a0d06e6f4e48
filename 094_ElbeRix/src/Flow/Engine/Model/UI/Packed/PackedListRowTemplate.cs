namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
	using Framework.Serialization;

	/// <summary>
	/// Represents the packed row template that can be used to present one row in an ListSelectionItem.
	/// </summary>
	public class PackedListRowTemplate : PackingContainer
	{
		/// <summary>
		/// These fields start out null and the setters store whatever they are given, so every one
		/// of the five row templates may be absent when the row is read.
		/// </summary>
		PackingContainer largeTextTemplate;
		/// <summary>
		/// The small text is typed as a plain PackingContainer, like the large text, so nothing
		/// here ties it to a particular packed text template type.
		/// </summary>
		PackingContainer smallTextTemplate;
		PackingContainer styleKeyTemplate;
		/// <summary>
		/// The group and hyperlink expressions are held as containers rather than as PackedString,
		/// unlike the Source expression on the list item, so their shape is set by whoever packs
		/// them.
		/// </summary>
		PackingContainer groupExpressionTemplate;
		PackingContainer hyperlinkExpressionTemplate;

		/// <summary>
		/// Gets or sets the template to display the large text shown on the first row on the item list.
		/// </summary>
		/// <value>Text template.</value>
		public PackingContainer LargeTextTemplate
		{
			get
			{
				// Returns the stored reference itself, so changes made through it show up in this
				// row template too.
				return this.largeTextTemplate;
			}
			set
			{
				this.largeTextTemplate = value;
			}
		}

		/// <summary>
		/// Gets or sets the template to display the small text shown on the second row on the item list.
		/// </summary>
		/// <value>Text template.</value>
		public PackingContainer SmallTextTemplate
		{
			get
			{
				return this.smallTextTemplate;
			}
			set
			{
				this.smallTextTemplate = value;
			}
		}

		/// <summary>
		/// Gets or sets the template to display the key element of a style string.
		/// </summary>
		/// <value>Text template.</value>
		public PackingContainer StyleKeyTemplate
		{
			get
			{
				return this.styleKeyTemplate;
			}
			set
			{
				this.styleKeyTemplate = value;
			}
		}

		/// <summary>
		/// Gets or sets the template to group expression.
		/// </summary>
		/// <value>Text template.</value>
		public PackingContainer GroupExpressionTemplate
		{
			get
			{
				return this.groupExpressionTemplate;
			}
			set
			{
				this.groupExpressionTemplate = value;
			}
		}

		/// <summary>
		/// Gets or sets the template to hyperlink expression.
		/// </summary>
		/// <value>Text template.</value>
		public PackingContainer HyperlinkExpressionTemplate
		{
			get
			{
				return this.hyperlinkExpressionTemplate;
			}
			set
			{
				this.hyperlinkExpressionTemplate = value;
			}
		}
	}
}
