namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
	using Framework.Serialization;

	/// <summary>
	/// Represents the packed version of a <see cref="SubTaskItemBlurbTemplate"/>.
	/// </summary>
	public class PackedSubTaskItemBlurbTemplate : PackingContainer
	{
		/// <summary>
		/// The title and value are both containers that start null.
		/// </summary>
		PackingContainer title;
		/// <summary>
		/// Inside the setter, this.value is the field and a bare value is the setter argument.
		/// </summary>
		PackingContainer value;

		/// <summary>
		/// Gets or sets the title text.
		/// </summary>
		/// <value>The title.</value>
		public PackingContainer Title
		{
			get
			{
				return this.title;
			}
			set
			{
				this.title = value;
			}
		}

		/// <summary>
		/// Gets or sets the value string.
		/// </summary>
		/// <value>The value.</value>
		public PackingContainer Value
		{
			get
			{
				return this.value;
			}
			set
			{
				this.value = value;
			}
		}
	}
}
