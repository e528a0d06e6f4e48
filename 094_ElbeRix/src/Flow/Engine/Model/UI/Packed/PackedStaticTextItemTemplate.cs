namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
	using Framework.Serialization;

	/// <summary>
	/// Represents the packed version of a <see cref="StaticTextItemTemplate"/>.
	/// </summary>
	public class PackedStaticTextItemTemplate : PackingContainer<PackedInteractionItemTemplate>
	{
		/// <summary>
		/// The single text template is the only member this static item adds to the interaction
		/// base.
		/// </summary>
		PackingContainer textTemplate;

		/// <summary>
		/// Gets or sets the template to output.
		/// </summary>
		/// <value>The string.</value>
		public PackingContainer TextTemplate
		{
			get
			{
				return this.textTemplate;
			}
			set
			{
				this.textTemplate = value;
			}
		}
	}
}
