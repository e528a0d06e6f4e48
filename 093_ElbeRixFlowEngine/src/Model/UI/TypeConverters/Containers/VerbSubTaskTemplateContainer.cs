/*
 * Holds a verb sub-task's settings, each assigned once by the constructor. Parent links straight
 * to the SubTaskTemplateContainer root rather than to the output level, yet this class repeats
 * that level's output variable name, workflow output variables and pills.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers
{
	public class VerbSubTaskTemplateContainer
	{
		public VerbSubTaskTemplateContainer(bool allowMultipleInvokes, string outputVariableName, WorkflowVariableCollection workflowOutputVariables, IEnumerable<LocalizedTemplateString> pills, SubTaskTemplateContainer parent)
		{
			AllowMultipleInvokes = allowMultipleInvokes;
			OutputVariableName = outputVariableName;
			WorkflowOutputVariables = workflowOutputVariables;
			Pills = pills;
			Parent = parent;
		}

		/// <summary>
		/// Stored exactly as given; nothing in this class counts or limits invokes.
		/// </summary>
		public bool AllowMultipleInvokes
		{
			get;
			private set;
		}

		public string OutputVariableName
		{
			get;
			private set;
		}

		public WorkflowVariableCollection WorkflowOutputVariables
		{
			get;
			private set;
		}
		
		public IEnumerable<LocalizedTemplateString> Pills
		{
			get;
			private set;
		}
		
		public SubTaskTemplateContainer Parent
		{
			get;
			private set;
		}
	}
}
