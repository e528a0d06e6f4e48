namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
	using Framework.Serialization;

	/// <summary>
	/// Represents the packed version of a output sub-task template.
	/// </summary>
	public class PackedOutputSubTaskTemplate : PackingContainer<PackedSubTaskTemplate>
	{
		/// <summary>
		/// OutputVariableName is one name, while WorkflowOutputVariables below holds a semicolon
		/// separated list of names in the called sub-workflow.
		/// </summary>
		PackedString outputVariableName;
		/// <summary>
		/// The whole list is one string that is never split or checked here, so a name count that
		/// does not match is not caught at this level.
		/// </summary>
		PackedString workflowOutputVariables;
		/// <summary>
		/// Pills and post blurbs are PackedList references and may be null rather than empty lists.
		/// </summary>
		PackedList pills;
		PackedList postBlurbs;
		/// <summary>
		/// The new value text and the finished text are independent containers, and either may be
		/// left unset.
		/// </summary>
		PackingContainer newTextTemplate;
		PackingContainer finishedSubTaskTextTemplate;

		/// <summary>
		/// Gets or sets the correct internal variable name of the current output's destination.
		/// </summary>
		/// <value>The output variable name.</value>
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
		/// Gets or sets the sub-task info pills to be added to the sub-task template started by this sub-task.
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

		/// <summary>
		/// Gets or sets the additional info blurbs to be added to the sub-task template started by this sub-task.
		/// </summary>
		/// <value>The post blurbs.</value>
		public PackedList PostBlurbs
		{
			get
			{
				return this.postBlurbs;
			}
			set
			{
				this.postBlurbs = value;
			}
		}

		/// <summary>
		/// Gets or sets the template element to indicate that new output value is available after running sub-task.
		/// </summary>
		/// <value>The new text template.</value>
		public PackingContainer NewTextTemplate
		{
			get
			{
				return this.newTextTemplate;
			}
			set
			{
				this.newTextTemplate = value;
			}
		}

		/// <summary>
		/// Gets or sets the template element to indicate that the sub-task is finished.
		/// </summary>
		/// <value>The finished sub task text template.</value>
		public PackingContainer FinishedSubTaskTextTemplate
		{
			get
			{
				return this.finishedSubTaskTextTemplate;
			}
			set
			{
				this.finishedSubTaskTextTemplate = value;
			}
		}
	}
}
