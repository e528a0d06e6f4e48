/*
 * Lazily collects icon names from a workflow: pinned steps give their own icon, and user steps
 * give the icons of the sub-tasks in their sub-task list items. After that, embedded workflows are
 * searched recursively.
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
            // Nothing runs until the result is enumerated; values are yielded in step order, with
            // duplicates and nulls passed through unchanged.
            foreach (WorkflowStep currentStep in workflow.AllSteps)
            {
                PinnedStep currentPinnedStep = currentStep as PinnedStep;
                if (currentPinnedStep != null)
                {
                    yield return currentPinnedStep.IconStringName;
                }
                UserStep userStep = currentStep as UserStep;
                if (userStep != null)
                {
                    foreach (InteractionItemTemplate itemTemplate in userStep.InteractionItemTemplates)
                    {
                        SubTaskListItemTemplate item = itemTemplate as SubTaskListItemTemplate;
                        if (item != null)
                        {
                            foreach (SubTaskTemplate task in item.SubTaskTemplates)
                            {
                                yield return task.IconString;
                            }
                        }
                    }
                }
            }
            // Embedded workflows come after all of this workflow's own steps, each visited
            // depth-first through the recursive call.
            foreach (Workflow currentWorkflow in workflow.EmbeddedWorkflows)
            {
                foreach (string icon in currentWorkflow.GetWorkflowIconNames())
                {
                    yield return icon;
                }
            }
            yield break;
        }
    }
}
