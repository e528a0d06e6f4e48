/*
 * Contract for listing the workflows linked to custom buttons and remapping them on import.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;

namespace Elberix.Flow.Client.Portal2.Plugins.Common.Workflows
{
    public interface ICustomButtonsWorkflowBuilder
    {
        IEnumerable<string> GetAssociatedCustomButtonsWorkflows(List<CustomButtonsConfiguration> customButtonsConfigurations);

        /// <summary>
        /// The dictionary is keyed by string, matching the strings returned by the getter.
        /// </summary>
        void SetAssociatedCustomButtonsWorkflows(List<CustomButtonsConfiguration> customButtonsConfigurations, IReadOnlyDictionary<string, WorkflowImportInput> workflowMappers);
    }
}
