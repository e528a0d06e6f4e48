/*
 * Configures a document viewer plugin and carries its workflow references through import and
 * export. The package builds on the base handling of the query's Workflow.Id and adds
 * BinaryFileWorkflowId as a second reference. GetAssociatedWorkflows reports it, and
 * SetAssociatedWorkflows rewrites it through the same mapper.
 */
namespace Elberix.Flow.Client.Portal2.Plugins.GenericDocumentViewer
{
    using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
    using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
    using System;
    using System.Collections.Generic;
    using Elberix.Flow.Client.Portal2.Dto.ImportExport;
    using System.Linq;

    /// <summary>
    /// Configuration for the Generic Document Viewer portlet
    /// </summary>
    /// <seealso cref="Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.PluginConfigurationBase" />
    public class GenericDocumentViewerConfiguration : StandardDataSourceConfiguration
    {
        public string DataColumn { get; set; }

        public string NameColumn { get; set; }

        /// <summary>
        /// Extra workflow reference that is reported and remapped alongside the base Workflow.Id. A
        /// blank value means there is none.
        /// </summary>
        public string BinaryFileWorkflowId { get; set; }
    }

    /// <summary>
    /// Plugin Package for the Generic Document Viewer portlet
    /// </summary>
    /// <seealso cref="Elberix.Flow.Client.Portal2.Plugins.Interfaces.PluginPackageBase{Elberix.Flow.Client.Portal2.Plugins.GenericDocumentViewer.GenericDocumentViewerConfiguration}" />
    public class GenericDocumentViewerPluginPackage : PluginPackageBase<GenericDocumentViewerConfiguration>
    {
        /// <inheritdoc />
        public GenericDocumentViewerPluginPackage() : base("GenericDocumentViewer")
        {
        }

        /// <inheritdoc />
        /// <see cref="Elberix.Flow.Client.Portal2.Plugins.Interfaces.PluginPackageBase{Elberix.Flow.Client.Portal2.Plugins.GenericDocumentViewer.GenericDocumentViewerConfiguration}. GetAssociatedWorkflows" />
        public override IEnumerable<string> GetAssociatedWorkflows(IPluginConfiguration configuration)
        {
            // The base yields Workflow.Id only when it is non-empty and not Guid.Empty. ToList
            // makes a list so it can be appended to.
            var retVal = base.GetAssociatedWorkflows(configuration).ToList();
            // Any other configuration type gets just the base result.
            if (configuration is not GenericDocumentViewerConfiguration gdvConfiguration)
            {
                return retVal;
            }

            // The Contains check stops a repeat when both references hold the same id. For
            // example, Workflow.Id "A" and BinaryFileWorkflowId "A" give ["A"].
            if (!string.IsNullOrWhiteSpace(gdvConfiguration.BinaryFileWorkflowId)
                && !retVal.Contains(gdvConfiguration.BinaryFileWorkflowId))
            {
                retVal.Add(gdvConfiguration.BinaryFileWorkflowId);
            }

            // Blank entries and duplicates are filtered out again before returning.
            return retVal.Where(s => !string.IsNullOrWhiteSpace(s)).Distinct().ToList();
        }

        /// <inheritdoc />
        /// <see cref="Elberix.Flow.Client.Portal2.Plugins.Interfaces.PluginPackageBase{Elberix.Flow.Client.Portal2.Plugins.GenericDocumentViewer.GenericDocumentViewerConfiguration}. SetAssociatedWorkflows" />
        public override void SetAssociatedWorkflows(IPluginConfiguration configuration, IReadOnlyDictionary<string, WorkflowImportInput> workflowMappers)
        {
            // The base remaps the query's Workflow.Id. The lines below handle only the binary file
            // reference.
            base.SetAssociatedWorkflows(configuration, workflowMappers);
            if (configuration is not GenericDocumentViewerConfiguration gdvConfiguration)
            {
                return;
            }

            // The whitespace check keeps a null id away from ContainsKey. Ids missing from the
            // mapper stay unchanged.
            if (!string.IsNullOrWhiteSpace(gdvConfiguration.BinaryFileWorkflowId)
                && workflowMappers.ContainsKey(gdvConfiguration.BinaryFileWorkflowId))
            {
                var target = workflowMappers[gdvConfiguration.BinaryFileWorkflowId];
                // The stored id becomes the mapping's TargetId.
                gdvConfiguration.BinaryFileWorkflowId = target.TargetId;
            }
        }
    }
}
