namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
	using Framework.Serialization;

	/// <summary>
	/// Represents the packed version of a <see cref="SubTaskTemplate"/>.
	/// </summary>
	public class PackedSubTaskTemplate : PackingContainer
	{
		/// <summary>
		/// The name text is a container, while the icon and workflow version are plain strings.
		/// </summary>
		PackingContainer text;
		PackedString iconString;
		/// <summary>
		/// The version is kept as a string, so it is not parsed or compared here.
		/// </summary>
		PackedString workflowVersion;
		/// <summary>
		/// The mappings may be null, and the order of items is kept as the list holds it.
		/// </summary>
		PackedList startVariableMappings;

		/// <summary>
		/// Gets or sets the text template for the sub-task name.
		/// </summary>
		/// <value>The name.</value>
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
		/// Gets or sets the template for the properties icon.
		/// </summary>
		/// <value>The icon string.</value>
		public PackedString IconString
		{
			get
			{
				return this.iconString;
			}
			set
			{
				this.iconString = value;
			}
		}

		/// <summary>
		/// Gets or sets the version for the workflow to be started.
		/// </summary>
		/// <value>The workflow version.</value>
		public PackedString WorkflowVersion
		{
			get
			{
				return this.workflowVersion;
			}
			set
			{
				this.workflowVersion = value;
			}
		}

		/// <summary>
		/// Gets or sets the set of used input/output/managed variables in a sub-workflow.
		/// </summary>
		/// <value>The start variable mappings.</value>
		public PackedList StartVariableMappings
		{
			get
			{
				return this.startVariableMappings;
			}
			set
			{
				this.startVariableMappings = value;
			}
		}
	}
}
