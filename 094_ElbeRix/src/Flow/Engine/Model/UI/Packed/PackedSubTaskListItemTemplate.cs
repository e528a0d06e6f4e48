namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
	using Framework.Serialization;

	/// <summary>
	/// Represents the packed template for the sub-task list item.
	/// </summary>
	public class PackedSubTaskListItemTemplate : PackingContainer<PackedInputInteractionItemTemplate>
	{
		/// <summary>
		/// ExecutableIdentity is a raw expression string, and nothing here ties it to the number of
		/// entries in SubTaskTemplates.
		/// </summary>
		PackedString executableIdentity;
		/// <summary>
		/// Items in this PackedList are not typed here, so nothing checks that they are sub-task
		/// templates.
		/// </summary>
		PackedList subTaskTemplates;

		/// <summary>
		/// Gets or sets an expression that evaluates a list of executable identities.
		/// </summary>
		/// <value>The executable identity.</value>
		public PackedString ExecutableIdentity
		{
			get
			{
				return this.executableIdentity;
			}
			set
			{
				this.executableIdentity = value;
			}
		}

		/// <summary>
		/// Gets or sets an array of templates for the tasks to be started.
		/// </summary>
		/// <value>The sub task templates.</value>
		public PackedList SubTaskTemplates
		{
			get
			{
				return this.subTaskTemplates;
			}
			set
			{
				this.subTaskTemplates = value;
			}
		}
	}
}
