namespace Elberix.Flow.Client.Portal2.Plugins.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Elberix.Flow.Client.Portal2.Dto.ImportExport;
    using Elberix.Flow.Client.Portal2.Dto.Translations;
    using Elberix.Flow.Client.Portal2.Plugins.Common;
    using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Serialization;

    /// <summary>
    /// Defines a plugin package
    /// </summary>
    public interface IPluginPackage : IConfigurable, IPluginManifest, IExtractable, ITranslatable
    {
    }

    /// <summary>
    /// Defines the configuration of a Plugin Package
    /// </summary>
    public interface IConfigurable
    {
        /// <summary>
        /// Gets an object with just the structure of the configuration of the plugin.
        /// </summary>
        /// <returns>Json string representation of the configuration of the plugin.</returns>
        string GetEmptyConfigurationObject();

        /// <summary>
        /// Serializes a configuration object into a json string
        /// </summary>
        /// <param name="configuration">The configuration object to serialize</param>
        /// <returns>Json string representation of the configuration object.</returns>
        string SerializeConfigurationObject(IPluginConfiguration configuration);

        /// <summary>
        /// Deserializes a json string into configuration object
        /// </summary>
        /// <param name="configuration">The json string to deserialize</param>
        /// <returns>The configuration object deserialized from the json string.</returns>
        IPluginConfiguration DeserializeConfigurationObject(string configuration);
    }

    /// <summary>
    /// Defines the ability to extract associated resources from a plugin.
    /// </summary>
    public interface IExtractable
    {
        /// <summary>
        /// Sets the reference to Workflows based on a mapper containing prior-target associations of these Workflows.
        /// </summary>
        /// <param name="configuration">The plugin configuration.</param>
        /// <param name="workflowMappers">A dictionary mapping source Workflow IDs to their new target Workflow values.</param>
        /// <remarks>
        /// This method is particularly useful during the import process to ensure workflows are correctly associated after a plugin change or migration.
        /// Implementers should handle the updating of references in the plugin configuration to the new Workflows using the provided mapper.
        /// </remarks>
        void SetAssociatedWorkflows(IPluginConfiguration configuration, IReadOnlyDictionary<string, WorkflowImportInput> workflowMappers);

        /// <summary>
        /// Sets the reference to typed Workflows based on a mapper containing prior-target associations of these Workflows.
        /// </summary>
        /// <param name="configuration">The plugin configuration.</param>
        /// <param name="workflowMappers">A dictionary mapping source Workflow IDs to their new target Workflow values.</param>
        void SetAssociatedTypedWorkflows(IPluginConfiguration configuration, IReadOnlyDictionary<string, WorkflowImportInput>? workflowMappers);

        /// <summary>
        /// Sets the reference to Connectors based on a mapper containing prior-target associations of these Connectors.
        /// </summary>
        /// <param name="configuration">The plugin configuration.</param>
        /// <param name="connectorMappers">A dictionary mapping source Connector names to their new target Connector values.</param>
        void SetAssociatedConnectors(IPluginConfiguration configuration, IReadOnlyDictionary<string, string> connectorMappers);

        /// <summary>
        /// Sets the reference to lists of values based on a mapper containing pairings.
        /// </summary>
        /// <param name="configuration">The plugin configuration.</param>
        /// <param name="listOfValueMappers">A dictionary mapping source list of value ids to their new target list of value ids.</param>
        void SetAssociatedListOfValues(IPluginConfiguration configuration, IReadOnlyDictionary<Guid, Guid> listOfValueMappers);

        /// <summary>
        /// Retrieves a list of list of value associated with the plugin configuration.
        /// </summary>
        /// <param name="configuration">The plugin configuration.</param>
        /// <returns>An enumerable collection of ListOfValue.</returns>
        IEnumerable<Guid>? GetAssociatedListOfValuesCodes(IPluginConfiguration configuration);

        /// <summary>
        /// Retrieves a list of Workflow IDs associated with the plugin configuration.
        /// </summary>
        /// <param name="configuration">The plugin configuration.</param>
        /// <returns>An enumerable collection of Workflow IDs.</returns>
        IEnumerable<string> GetAssociatedWorkflows(IPluginConfiguration configuration);

        /// <summary>
        /// Retrieves a list of typed Workflow IDs associated with the plugin configuration.
        /// </summary>
        /// <param name="configuration">The plugin configuration.</param>
        /// <returns>An enumerable collection of Workflow IDs.</returns>
        IEnumerable<string> GetAssociatedTypedWorkflows(IPluginConfiguration configuration);

        /// <summary>
        /// Retrieves a list of Connectors names associated with the plugin configuration.
        /// </summary>
        /// <param name="configuration">The plugin configuration.</param>
        /// <returns>An enumerable collection of Connectors names.</returns>
        IEnumerable<string> GetAssociatedConnectors(IPluginConfiguration configuration);

        /// <summary>
        /// Indicates whether the plugin has a list of values (LOV) or an equivalent of it.
        /// </summary>
        /// <returns>A boolean value indicating whether the plugin has a list of values (LOV) or an equivalent of it.</returns>
        bool HasListOfValues();
    }

    /// <summary>
    /// Defines the ability to extract translations from a plugin.
    /// </summary>
    public interface ITranslatable
    {
        /// <summary>
        /// Gets an enumerable collection of configuration translations for portlet.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="configuration">The configuration.</param>
        /// <returns>
        /// An enumerable collection of ConfigurationTranslation.
        /// </returns>
        IEnumerable<ConfigurationTranslationDto> GetTranslations(int id, IPluginConfiguration configuration);

        /// <summary>
        /// Updates portlet configuration with translation keys.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="configuration">The configuration.</param>
        /// <param name="translationUpdates">The translation updates.</param>
        void UpdateTranslationKeysInConfiguration(
            int id,
            IPluginConfiguration configuration,
            IEnumerable<ConfigurationTranslationDto> translationUpdates);
    }

    /// <summary>
    /// Defines a plugin package
    /// </summary>
    public abstract class PluginPackageBase<TPluginConfigurationBase> : IPluginPackage
        where TPluginConfigurationBase : PluginConfigurationBase, new()
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PluginPackageBase{TPluginConfigurationBase}"/> class.
        /// </summary>
        /// <param name="code">The code.</param>
        protected PluginPackageBase(string code)
        {
            // Code identifies the package; each subclass passes a fixed literal such as "Inbox" or
            // "HtmlTable".
            Code = code;
        }

        /// <summary>
        /// Gets the unique code of the package.
        /// </summary>
        public string Code { get; }

        /// <summary>
        /// Gets an object with just the structure of the configuration of the plugin.
        /// </summary>
        /// <returns>Json string representation of the configuration of the plugin.</returns>
        public string GetEmptyConfigurationObject()
        {
            // Built through the new() constraint, so constructor defaults appear in the output.
            // For HtmlTableConfiguration the object carries "pageSize": 10 and a non-null
            // defaultPresentationConfiguration.
            var config = new TPluginConfigurationBase();
            // Property names are camel-cased, so PageSize is written as "pageSize". A fresh
            // settings object is built on each call.
            return JsonConvert.SerializeObject(config, new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() });
        }

        /// <summary>
        /// Serializes a configuration object into a json string
        /// </summary>
        /// <param name="configuration">The configuration object to serialize</param>
        /// <returns>Json string representation of the configuration object.</returns>
        public string SerializeConfigurationObject(IPluginConfiguration configuration)
        {
            // Direct cast: a configuration of another plugin type throws InvalidCastException
            // instead of being serialized.
            var concreteConfig = (TPluginConfigurationBase)configuration;
            return JsonConvert.SerializeObject(concreteConfig, new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() });
        }

        /// <summary>
        /// Deserializes a json string into configuration object
        /// </summary>
        /// <param name="configuration">The json string to deserialize</param>
        /// <returns>The configuration object deserialized from the json string.</returns>
        public IPluginConfiguration DeserializeConfigurationObject(string configuration)
        {
            // No camel-case resolver is needed here because Newtonsoft matches property names
            // case-insensitively when reading. The parameterless constructor runs first, so
            // properties missing from the JSON keep their constructor defaults. A JSON literal
            // null yields a null result.
            return JsonConvert.DeserializeObject<TPluginConfigurationBase>(configuration);
        }

        /// <summary>
        /// Sets the reference to Workflows based on a mapper containing prior-target associations of these Workflows.
        /// </summary>
        /// <param name="configuration">The plugin configuration.</param>
        /// <param name="workflowMappers">A dictionary mapping source Workflow IDs to their new target Workflow values.</param> <remarks>
        /// This method is particularly useful during the import process to ensure workflows are correctly associated after a plugin change or migration.
        /// Implementers should handle the updating of references in the plugin configuration to the new workflows using the provided mapper.
        /// </remarks>
        public virtual void SetAssociatedWorkflows(IPluginConfiguration configuration, IReadOnlyDictionary<string, WorkflowImportInput> workflowMappers)
        {
            // Only data-source configurations carry a main workflow; any other configuration is
            // left unchanged.
            if (configuration is not StandardDataSourceConfiguration standardDataSourceConfiguration)
            {
                return;
            }

            // Assumes Workflow is non-null. Ids with no entry in the mapper keep their current
            // value.
            if (!string.IsNullOrEmpty(standardDataSourceConfiguration.Workflow.Id)
                && workflowMappers.ContainsKey(standardDataSourceConfiguration.Workflow.Id))
            {
                // The lookup uses the raw id string, so the key must match its exact text unless
                // the dictionary was built with a case-insensitive comparer.
                standardDataSourceConfiguration.Workflow.Id = workflowMappers[standardDataSourceConfiguration.Workflow.Id].TargetId;
            }
        }

        /// <summary>
        /// Sets the reference to typed Workflows based on a mapper containing prior-target associations of these Workflows.
        /// </summary>
        /// <param name="configuration">The plugin configuration.</param>
        /// <param name="workflowMappers">A dictionary mapping source Workflow IDs to their new target Workflow values.</param>
        public virtual void SetAssociatedTypedWorkflows(IPluginConfiguration configuration, IReadOnlyDictionary<string, WorkflowImportInput>? workflowMappers)
        {
            // A null mapper is accepted here and means there is nothing to remap.
            if (workflowMappers == null)
            {
                return;
            }

            // Scans top-level properties of exact type Workflow on the configuration's runtime
            // type. Unlike SetAssociatedWorkflows, this runs for any configuration type.
            foreach (var propertyInfo in GetConfigurationPropertiesOfType<Workflow>(configuration))
            {
                // The property value is dereferenced without a null check, so every matched
                // property must hold an instance.
                var workflow = (Workflow)propertyInfo.GetValue(configuration);
                if (workflow.Id == Guid.Empty)
                {
                    continue;
                }

                // Workflow.Id is a Guid, so the lookup key is its default ToString form:
                // lowercase, hyphenated, 36 characters. Mapper keys written in another form are
                // not found.
                if (workflowMappers.ContainsKey(workflow.Id.ToString()))
                {
                    // TargetId must parse as a GUID, or Guid.Parse throws FormatException. The new
                    // id reaches the configuration only through the reference read above; no
                    // SetValue writes it back.
                    workflow.Id = Guid.Parse(workflowMappers[workflow.Id.ToString()].TargetId);
                }
            }

            // Second pass, over string-id WorkflowConfiguration properties such as the Gantt
            // resources, assignments and dependencies workflows.
            foreach (var propertyInfo in GetConfigurationPropertiesOfType<WorkflowConfiguration>(configuration))
            {
                var workflow = (WorkflowConfiguration)propertyInfo.GetValue(configuration);
                if (string.IsNullOrEmpty(workflow.Id))
                {
                    continue;
                }

                if (workflowMappers.ContainsKey(workflow.Id))
                {
                    workflow.Id = workflowMappers[workflow.Id.ToString()].TargetId;
                }
            }
        }

        /// <summary>
        /// Sets the reference to Connectors based on a mapper containing prior-target associations of these Connectors.
        /// </summary>
        /// <param name="configuration">The plugin configuration.</param>
        /// <param name="connectorMappers">A dictionary mapping source Connector names to their new target Connector values.</param> <remarks>
        /// This method is particularly useful during the import process to ensure connectors are correctly associated after a plugin change or migration.
        /// Implementers should handle the updating of references in the plugin configuration to the new connectors using the provided mapper.
        /// </remarks>
        public virtual void SetAssociatedConnectors(IPluginConfiguration configuration, IReadOnlyDictionary<string, string> connectorMappers)
        {
            if (configuration is not StandardDataSourceConfiguration standardDataSourceConfiguration)
            {
                return;
            }

            if (!string.IsNullOrEmpty(standardDataSourceConfiguration.Query.ConnectorName)
                && connectorMappers.ContainsKey(standardDataSourceConfiguration.Query.ConnectorName))
            {
                standardDataSourceConfiguration.Query.ConnectorName = connectorMappers[standardDataSourceConfiguration.Query.ConnectorName];
            }
        }

        /// <summary>
        /// Sets the reference to LOV based on a mapper containing prior-target associations of these LOV.
        /// </summary>
        /// <param name="configuration">The plugin configuration.</param>
        /// <param name="listOfValueMappers">A dictionary mapping source list of value ids to their new target list of value ids.</param> <remarks>
        /// This method is particularly useful during the import process to ensure LOV are correctly associated after a plugin change or migration.
        /// Implementers should handle the updating of references in the plugin configuration to the new LOV using the provided mapper.
        /// </remarks>
        public virtual void SetAssociatedListOfValues(IPluginConfiguration configuration, IReadOnlyDictionary<Guid, Guid> listOfValueMappers)
        {
            // noop
        }

        /// <summary>
        /// Retrieves the associated list of values codes from the provided plugin configuration.
        /// </summary>
        /// <param name="configuration">The plugin configuration.</param>
        /// <returns>List of values codes associated with the configuration.</returns>
        public virtual IEnumerable<Guid> GetAssociatedListOfValuesCodes(IPluginConfiguration configuration)
        {
            // Returns null rather than an empty sequence, so callers must test for null before
            // enumerating.
            return null;
        }

        /// <summary>
        /// Retrieves a list of Workflow IDs associated with the plugin configuration.
        /// </summary>
        /// <param name="configuration">The plugin configuration.</param>
        /// <returns>An enumerable collection of Workflow IDs.</returns>
        public virtual IEnumerable<string> GetAssociatedWorkflows(IPluginConfiguration configuration)
        {
            // Iterator method: the type check and GUID parsing below run only when the result is
            // enumerated, not when the method is called.
            if (configuration is not StandardDataSourceConfiguration standardDataSourceConfiguration)
            {
                yield break;
            }

            if (string.IsNullOrEmpty(standardDataSourceConfiguration.Workflow.Id))
                yield break;

            // Workflow.Id must be a GUID string here. Any other non-empty text makes new Guid
            // throw FormatException during enumeration.
            var workflowId = new Guid(standardDataSourceConfiguration.Workflow.Id);
            if (workflowId != Guid.Empty)
            {
                // The original string is returned, not the parsed Guid, so it keeps the exact text
                // that SetAssociatedWorkflows uses as its mapper key.
                yield return standardDataSourceConfiguration.Workflow.Id;
            }
        }

        /// <summary>
        /// Retrieves a list of typed Workflow IDs associated with the plugin configuration.
        /// </summary>
        /// <param name="configuration">The plugin configuration.</param>
        /// <returns>An enumerable collection of Workflow IDs.</returns>
        public IEnumerable<string> GetAssociatedTypedWorkflows(IPluginConfiguration configuration)
        {
            // The list with Contains checks keeps first-seen order and drops repeats. The method
            // is not virtual, so every package reports typed workflows this way.
            var retVal = new List<string>();

            foreach (var propertyInfo in GetConfigurationPropertiesOfType<Workflow>(configuration))
            {
                var workflow = (Workflow)propertyInfo.GetValue(configuration);
                if (workflow.Id == Guid.Empty)
                {
                    continue;
                }

                // Repeats are detected by exact string comparison, so ids that differ only in
                // letter case count as distinct.
                if (!retVal.Contains(workflow.Id.ToString()))
                {
                    retVal.Add(workflow.Id.ToString());
                }
            }

            foreach (var propertyInfo in GetConfigurationPropertiesOfType<WorkflowConfiguration>(configuration))
            {
                var workflow = (WorkflowConfiguration)propertyInfo.GetValue(configuration);
                if (string.IsNullOrEmpty(workflow.Id))
                {
                    continue;
                }

                if (!retVal.Contains(workflow.Id))
                {
                    retVal.Add(workflow.Id);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Shared by the typed-workflow getter and setter, so both see the same set of properties.
        /// </summary>
        private IEnumerable<PropertyInfo> GetConfigurationPropertiesOfType<T>(IPluginConfiguration configuration)
        {
            // Exact type equality: subclasses of T, collections of T and properties of nested
            // objects are not matched. GetProperties returns public properties, inherited ones
            // included, in no guaranteed order.
            return configuration.GetType().GetProperties().Where(prop => prop.PropertyType == typeof(T));
        }

        /// <summary>
        /// Retrieves a list of Connectors names associated with the plugin configuration.
        /// </summary>
        /// <param name="configuration">The plugin configuration.</param>
        /// <returns>An enumerable collection of Connectors names.</returns>
        public virtual IEnumerable<string> GetAssociatedConnectors(IPluginConfiguration configuration)
        {
            // Only the main Query's connector is reported. Other query objects a configuration may
            // hold are not examined here.
            if (configuration is not StandardDataSourceConfiguration standardDataSourceConfiguration)
            {
                yield break;
            }

            if (!string.IsNullOrEmpty(standardDataSourceConfiguration.Query.ConnectorName))
                yield return standardDataSourceConfiguration.Query.ConnectorName;
        }

        /// <summary>
        /// Indicates whether the plugin has a list of values (LOV) or an equivalent of it.
        /// </summary>
        /// <returns>False, and this virtual method should be overridden for plugins containing LOV or an equivalent of it.</returns>
        public virtual bool HasListOfValues()
        {
            // Override to return true in packages whose configuration holds a list of values.
            return false;
        }

        /// <summary>
        /// Gets an enumerable collection of configuration translations for portlet.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="configuration">The configuration.</param>
        /// <returns>
        /// An enumerable collection of ConfigurationTranslation.
        /// </returns>
        public virtual IEnumerable<ConfigurationTranslationDto> GetTranslations(int id, IPluginConfiguration configuration)
        {
            // Default: no translatable texts. The HTML packages override this.
            return Enumerable.Empty<ConfigurationTranslationDto>();
        }

        /// <summary>
        /// Updates portlet configuration with translation keys.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="configuration">The configuration.</param>
        /// <param name="translationUpdates">The translation updates.</param>
        public virtual void UpdateTranslationKeysInConfiguration(
            int id,
            IPluginConfiguration configuration,
            IEnumerable<ConfigurationTranslationDto> translationUpdates)
        {
            // noop
        }
    }
}
