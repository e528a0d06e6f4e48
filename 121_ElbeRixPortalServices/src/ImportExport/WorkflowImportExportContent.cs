/*
 * Moves a portlet's workflow links in and out of exports. Export asks the plugin package whose
 * Code matches the portlet type for its associated workflows and serializes them as JSON keyed by
 * Guid. Import first rewrites the portlet's workflow entities using the id and name mappings in
 * importObjectsMapper.WorkflowsDictionary. If export data is present, it then passes the package
 * the new workflows for the exported keys.
 */
namespace ElbeRix.Portal.Services.ImportExport
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using ElbeRix.Portal.DAL.Entities.Portal;
    using ElbeRix.Portal.DAL.Repositories;
    using ElbeRix.Portal.DTO.ImportExport;
    using ElbeRix.Portal.Interfaces;

    using NServiceKit.Text;

    /// <summary>
    /// Defines the <see cref="WorkflowImportExportContent" />
    /// </summary>
    public class WorkflowImportExportContent : IPortalElementImportExportContent<PortletExportDto>
    {
        /// <summary>
        /// Defines the packages
        /// </summary>
        private readonly IEnumerable<IPluginPackage> packages;

        /// <summary>
        /// Defines the portalUnitOfWork
        /// </summary>
        private readonly PortalUnitOfWork portalUnitOfWork;

        /// <summary>
        /// Defines the importObjectsMapper
        /// </summary>
        private readonly ImportObjectsMapper importObjectsMapper;

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowImportExportContent"/> class.
        /// </summary>
        /// <param name="portalUnitOfWork">The portalUnitOfWork<see cref="PortalUnitOfWork"/></param>
        /// <param name="packages">The packages<see cref="IEnumerable{IPluginPackage}"/></param>
        /// <param name="importObjectsMapper">The importObjectsMapper<see cref="ImportObjectsMapper"/></param>
        public WorkflowImportExportContent(
            PortalUnitOfWork portalUnitOfWork,
            IEnumerable<IPluginPackage> packages,
            ImportObjectsMapper importObjectsMapper)
        {
            this.packages = packages ?? throw new ArgumentNullException(nameof(packages));
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.importObjectsMapper = importObjectsMapper ?? throw new ArgumentNullException(nameof(importObjectsMapper));
        }

        /// <summary>
        /// Gets the Type
        /// </summary>
        public string Type => "Workflow";

        /// <summary>
        /// The Import
        /// </summary>
        /// <param name="elementId">The elementId<see cref="int"/></param>
        /// <param name="data">The data<see cref="string"/></param>
        public void Import(int elementId, string data)
        {
            Portlet portlet = this.portalUnitOfWork.PortletRepository.GetById(elementId);
            foreach (DAL.Entities.Portal.Workflow workflow in portlet.Workflows)
            {
                // A workflow is remapped only if the dictionary has an entry for its current id
                // and that entry's WorkflowId is not Guid.Empty. Otherwise it keeps its id and
                // name.
                if (this.importObjectsMapper.WorkflowsDictionary.ContainsKey(workflow.WorkflowId) && this.importObjectsMapper.WorkflowsDictionary[workflow.WorkflowId].WorkflowId != Guid.Empty)
                {
                    workflow.Name = this.importObjectsMapper.WorkflowsDictionary[workflow.WorkflowId].Name;
                    workflow.WorkflowId = this.importObjectsMapper.WorkflowsDictionary[workflow.WorkflowId].WorkflowId;
                }
            }

            // The remapping above happens even when data is empty, so it is not skipped by this
            // early return.
            if (string.IsNullOrEmpty(data))
            {
                return;
            }

            // Only the keys of the exported dictionary are used below; the string values are
            // ignored.
            var workflows = JsonSerializer.DeserializeFromString<Dictionary<Guid, string>>(data);
            // Single throws unless exactly one package has a Code equal to the portlet type. The
            // package receives mappings only for old ids present in the exported data.
            this.packages.Single(x => x.Code == portlet.PortletType).SetNewWorkflowIds(
                elementId,
                this.importObjectsMapper.WorkflowsDictionary.Where(x => workflows.Keys.Contains(x.Key)).ToDictionary(x => x.Key, x => new Interfaces.Workflow { Id = x.Value.WorkflowId, Name = x.Value.Name, RootElementName = x.Value.RootElementName }));
        }

        /// <summary>
        /// The Export
        /// </summary>
        /// <param name="elementId">The elementId<see cref="int"/></param>
        /// <returns>The <see cref="string"/></returns>
        public string Export(int elementId)
        {
            string type = this.portalUnitOfWork.PortletRepository.GetById(elementId).PortletType;
            // As in Import, the portlet type selects exactly one package, or Single throws.
            var assotiatedWorkflows = this.packages.Single(x => x.Code == type).GetAssociatedWorkflows(elementId);
            var workflows = new Dictionary<Guid, Interfaces.Workflow>();
            foreach (var assotiatedWorkflow in assotiatedWorkflows)
            {
                // For a repeated key, the first workflow is kept and later ones are dropped.
                if (!workflows.ContainsKey(assotiatedWorkflow.Key))
                {
                    workflows.Add(assotiatedWorkflow.Key, assotiatedWorkflow.Value);
                }
            }

            if (workflows.Count <= 0)
            {
                // An empty string is returned when there are no workflows. Import treats that as
                // nothing to pass to the package.
                return string.Empty;
            }

            return JsonSerializer.SerializeToString(workflows);
        }
    }
}
