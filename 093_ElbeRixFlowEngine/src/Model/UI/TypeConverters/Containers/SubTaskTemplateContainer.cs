/*
 * Root of the sub-task chain, with no Parent. It holds the localized text, a workflow version
 * Guid, an icon string and the start variable mappings, all set once by the constructor. The
 * output and verb sub-task containers link here directly, and the item creation container links
 * here through the output level.
 */
using System;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers
{
	public class SubTaskTemplateContainer
	{
		public SubTaskTemplateContainer(LocalizedTemplateString text, Guid workflowVersion, string iconString, VariableMappingCollection startVariableMappings)
		{
			Text = text;
			WorkflowVersion = workflowVersion;
			IconString = iconString;
			StartVariableMappings = startVariableMappings;
		}

		public LocalizedTemplateString Text
		{
			get;
			private set;
		}

		public Guid WorkflowVersion
		{
			get;
			private set;
		}

		public string IconString
		{  
			get; 
			private set; 
		}

		public VariableMappingCollection StartVariableMappings
		{
			get;
			private set;
		}
	}
}
