#nullable enable
using System;
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;

namespace Elberix.Flow.Client.Portal2.Plugins.Interfaces
{
    /// <summary>
    /// Serialization and import remapping of a widget configuration; the mapper dictionaries go
    /// from old keys to new keys.
    /// </summary>
    public interface IConfigurable
    {
        string GetEmptyConfigurationObject();
        string SerializeConfigurationObject(IPluginConfiguration configuration);
        IPluginConfiguration DeserializeConfigurationObject(string configuration);

        /// <summary>
        /// Key is the old workflow name and value is the import input that replaces it.
        /// </summary>
        void SetAssociatedWorkflows(IPluginConfiguration configuration, IReadOnlyDictionary<string, WorkflowImportInput> workflowMappers);
        /// <summary>
        /// Replaces the connector key in the configuration with a new value
        /// </summary>
        /// <param name="configuration">The configuration</param>
        /// <param name="connectorMappers">The new values for the connector in key value pair. Key is the old key and value the new one.</param>
        void SetAssociatedConnectors(IPluginConfiguration configuration, IReadOnlyDictionary<string, string> connectorMappers);

        /// <summary>
        /// Replaces the lov code in the configuration with a new value
        /// </summary>
        /// <param name="configuration">The configuration</param>
        /// <param name="listOfValueMappers">The new values for the lov in a key value pair. Key is the old key and value the new one.</param>
        void SetAssociatedListOfValues(IPluginConfiguration configuration, IReadOnlyDictionary<Guid, Guid> listOfValueMappers);
    }
}
