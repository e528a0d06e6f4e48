namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
	using Framework.Serialization;

	/// <summary>
	/// Represents the packed version of a verb sub task template. 
	/// </summary>
	public class PackedVerbSubTaskTemplate : PackingContainer<PackedSubTaskTemplate>
	{
		/// <summary>
		/// AllowMultipleInvokes starts null until set, which is a separate state from false.
		/// </summary>
		PackedBoolean allowMultipleInvokes;
		PackedString outputVariableName;
		/// <summary>
		/// Holds a semicolon separated list of output names in the called sub-workflow, kept as one
		/// string apart from the single OutputVariableName.
		/// </summary>
		PackedString workflowOutputVariables;
		/// <summary>
		/// Unlike the output sub-task, this template has pills but no post blurbs or text
		/// templates.
		/// </summary>
		PackedList pills;

		/// <summary>
		/// Gets or sets a value indicating whether this sub-task can be invoked multiple times.
		/// </summary>
		/// <value><c>true</c> if allow multiple invokes; otherwise, <c>false</c>.</value>
		public PackedBoolean AllowMultipleInvokes
		{
			get
			{
				return this.allowMultipleInvokes;
			}
			set
			{
				this.allowMultipleInvokes = value;
			}
		}

		/// <summary>
		/// Gets or sets the correct internal variable name of the current output's destination.
		/// </summary>
		/// <value>The name of the output variable.</value>
		public PackedString OutputVariableName
		{
			get
			{
				return this.outputVariableName;
			}
			set
			{
				this.outputVariableName = value;
			}
		}

		/// <summary>
		/// Gets or sets the output variable names separated with semicolon in the called sub-workflow.
		/// </summary>
		/// <value>The workflow output variables.</value>
		public PackedString WorkflowOutputVariables
		{
			get
			{
				return this.workflowOutputVariables;
			}
			set
			{
				this.workflowOutputVariables = value;
			}
		}

		/// <summary>
		/// Gets or sets an an array of info items to be shown as pills.
		/// </summary>
		/// <value>The pills.</value>
		public PackedList Pills
		{
			get
			{
				return this.pills;
			}
			set
			{
				this.pills = value;
			}
		}
	}
}
