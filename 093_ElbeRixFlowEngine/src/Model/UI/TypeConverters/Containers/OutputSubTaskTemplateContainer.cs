/*
 * Holds the settings of an output sub-task, each assigned once and linked through Parent to the
 * SubTaskTemplateContainer root. These are the output variable name, the workflow output
 * variables, the pill and post-blurb templates, and the new and finished text templates. The item
 * creation container points its Parent here.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers
{
	public class OutputSubTaskTemplateContainer
	{
		public OutputSubTaskTemplateContainer(string outputVariableName, WorkflowVariableCollection workflowOutputVariables, IEnumerable<LocalizedTemplateString> pills, IEnumerable<SubTaskItemBlurbTemplate> postBlurbs, LocalizedTemplateString newTextTemplate, LocalizedTemplateString finishedSubTaskTextTemplate, SubTaskTemplateContainer parent)
		{
			OutputVariableName = outputVariableName;
			WorkflowOutputVariables = workflowOutputVariables;
			// Both sequences are kept as the given IEnumerable references, so a lazy query passed
			// in runs again each time one of them is enumerated.
			Pills = pills;
			PostBlurbs = postBlurbs;
			NewTextTemplate = newTextTemplate;
			FinishedSubTaskTextTemplate = finishedSubTaskTextTemplate;
			Parent = parent;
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

		public IEnumerable<SubTaskItemBlurbTemplate> PostBlurbs
		{
			get;
			private set;
		}

		public LocalizedTemplateString NewTextTemplate
		{
			get;
			private set;
		}

		public LocalizedTemplateString FinishedSubTaskTextTemplate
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
