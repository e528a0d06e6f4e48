/*
 * Gathers the workflow ids referenced by custom buttons. On import, it rewrites each button's
 * workflow id and user-workflow flag from a mapping keyed by the old id.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;

namespace Elberix.Flow.Client.Portal2.Plugins.Common.Workflows
{
    public class CustomButtonsWorkflowBuilder : ICustomButtonsWorkflowBuilder
    {
        public IEnumerable<string> GetAssociatedCustomButtonsWorkflows(List<CustomButtonsConfiguration> customButtonsConfigurations)
        {
            var result = new List<string>();

            foreach (var customButtonsConfiguration in customButtonsConfigurations)
            {
                // Keeps first-seen order without duplicates. A null or empty id is also kept once,
                // so callers filter blanks themselves.
                if (!result.Contains(customButtonsConfiguration.WorkflowId))
                {
                    result.Add(customButtonsConfiguration.WorkflowId);
                }
            }

            return result;
        }

        public void SetAssociatedCustomButtonsWorkflows(List<CustomButtonsConfiguration> customButtonsConfigurations, IReadOnlyDictionary<string, WorkflowImportInput> workflowMappers)
        {
            foreach (var columnConfiguration in customButtonsConfigurations)
            {
                // The empty check runs first, which keeps a null id away from ContainsKey;
                // unmapped buttons are left unchanged.
                if (!string.IsNullOrEmpty(columnConfiguration.WorkflowId) && workflowMappers.ContainsKey(columnConfiguration.WorkflowId))
                {
                    var workflowImportInput = workflowMappers[columnConfiguration.WorkflowId];
                    columnConfiguration.WorkflowId = workflowImportInput.TargetId;
                    // The id and the flag are updated together from the same mapping entry.
                    columnConfiguration.IsUserWorkflow = workflowImportInput.TargetIsUserWorkflow;
                }
            }
        }
    }
}
