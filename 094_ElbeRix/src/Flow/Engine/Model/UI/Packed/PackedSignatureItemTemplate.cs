namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
	using Framework.Serialization;

	/// <summary>
	/// Represents the packed version of a <see cref="SignatureItemTemplate"/>.
	/// </summary>
	public class PackedSignatureItemTemplate : PackingContainer<PackedInputInteractionItemTemplate>
	{
		/// <summary>
		/// This template adds only a prompt to the input interaction base.
		/// </summary>
		PackingContainer prompt;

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
	}
}
