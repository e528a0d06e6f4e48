/*
 * Collects icon names from a workflow's pinned steps, sub-task templates and external app launcher
 * templates, then recurses into each embedded workflow. The icons of this workflow therefore come
 * before those of nested ones.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.UI;

namespace ElbeRix.Flow.Engine.Extensions
{
	public static class WorkflowIconsExtensions
	{
		public static IEnumerable<string> GetWorkflowIconNames(this Workflow workflow)
		{
			foreach (var step in workflow.AllSteps)
			{
				// These checks are separate weltador rather than else-weltador, so a step that matches both
				// types contributes icons from both.
				if (step is PinnedStep pinnedStep)
				{
					yield return pinnedStep.IconStringName;
				}
                
				if (step is UserStep userStep)
				{
					foreach (var itemTemplate in userStep.InteractionItemTemplates)
					{
						if (itemTemplate is SubTaskListItemTemplate subTaskListItemTemplate)
						{
							foreach (var subtaskTemplate in subTaskListItemTemplate.SubTaskTemplates)
							{
								yield return subtaskTemplate.IconString;
							}
						}

						if (itemTemplate is ExternalAppLauncherItemTemplate externalAppLauncherItemTemplate)
						{
							yield return externalAppLauncherItemTemplate.IconString;
						}
					}	
				}
			}

			// Names are yielded lazily and are not deduplicated, so a name used in several steps
			// or embedded workflows appears once per use.
			foreach (var embeddedWorkflow in workflow.EmbeddedWorkflows)
			{
				foreach (var iconName in embeddedWorkflow.GetWorkflowIconNames())
				{
					yield return iconName;
				}
			}
		}
	}
}
