/*
 * Reads and writes the lists of values a portlet uses, as one named content section of a portlet
 * export. Export asks the plugin package matching the portlet's type which list codes the portlet
 * uses, then serializes the cached lists for those codes as JSON. Import reads that JSON back. It
 * adds each list only the first time its code is seen during an import, and on later sightings
 * only rebinds the workflow of the stored list. Workflow references are remapped only when
 * importObjectsMapper.WorkflowsDictionary holds the exported workflow id.
 */
using AutoMapper;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.DTO.ImportExport;
using ElbeRix.Portal.DTO.Lov;
using ElbeRix.Portal.Interfaces;
using NServiceKit.Text;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Portal.Services.ImportExport
{
    public class LovImportExportContent : IPortalElementImportExportContent<PortletExportDto>
    {
        private readonly ImportObjectsMapper importObjectsMapper;
        private readonly PortalUnitOfWork portalUnitOfWork;
        private readonly IEnumerable<IPluginPackage> packages;
        private readonly ExportCache exportCache;
        private readonly ImportCache importCache;

        public LovImportExportContent(
            PortalUnitOfWork portalUnitOfWork, 
            IEnumerable<IPluginPackage> packages, 
            ExportCache exportCache, 
            ImportCache importCache,
            ImportObjectsMapper importObjectsMapper)
        {
            this.importObjectsMapper = importObjectsMapper
                                       ?? throw new ArgumentNullException("importObjectsMapper");
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException("portalUnitOfWork");
            this.packages = packages ?? throw new ArgumentNullException("packages");
            this.exportCache = exportCache ?? throw new ArgumentNullException("exportCache");
            this.importCache = importCache ?? throw new ArgumentNullException("importCache");
        }

        /// <summary>
        /// Importers compare this key with a section's ContentType to choose the handler that
        /// receives the section.
        /// </summary>
        public string Type
        {
            get { return "Lov"; }
        }

        public void Import(int elementId, string data)
        {
            // Export writes an empty string when a portlet uses no lists, so such sections end
            // here.
            if (String.IsNullOrEmpty(data)) return;

            var lovExports = JsonSerializer.DeserializeFromString<List<LovExportDto>>(data);
            foreach (var lovExport in lovExports)
            {
                var lov = Mapper.Map<LovDto>(lovExport);

                // The import cache remembers each code, so a list shared by several portlets is
                // added once. Later occurrences reach the update branch instead.
                if (!importCache.ListOfValueExists(lovExport.Code))
                {
                    importCache.AddListOfValue(lovExport.Code);

                    var entity = Mapper.Map<DAL.Entities.Portal.Lov>(lov);
                    // The entity's workflow name and id are replaced by those of the workflow the
                    // exported id maps to. Without a mapping, the mapped values stay as exported.
                    if (lov.Workflow != null && importObjectsMapper.WorkflowsDictionary.ContainsKey(lov.Workflow.WorkflowId))
                    {
                        entity.Workflow.Name = importObjectsMapper.WorkflowsDictionary[lov.Workflow.WorkflowId].Name;
                        entity.Workflow.WorkflowId =
                            importObjectsMapper.WorkflowsDictionary[lov.Workflow.WorkflowId].WorkflowId;
                    }
                    portalUnitOfWork.LovRepository.Add(entity);
                }
                else if(lovExport.Workflow != null && lovExport.Workflow.WorkflowId != Guid.Empty)
                {
                    // Only a non-empty exported workflow id leads here. The stored list is looked
                    // up by code, and a missing list is left alone.
                    var entity = portalUnitOfWork.LovRepository.Get().FirstOrDefault(x => x.Code == lovExport.Code);
                    // If no list with this code is found, there is nothing to update.
                    if (entity?.Workflow != null && importObjectsMapper.WorkflowsDictionary.ContainsKey(lov.Workflow.WorkflowId))
                    {
                        entity.Workflow.Name =
                            importObjectsMapper.WorkflowsDictionary[lov.Workflow.WorkflowId].Name;
                        entity.Workflow.WorkflowId =
                            importObjectsMapper.WorkflowsDictionary[lov.Workflow.WorkflowId].WorkflowId;
                    }
                    // The update runs for any found list, even when its workflow was not remapped.
                    if (entity != null) portalUnitOfWork.LovRepository.Update(entity);
                }
            }
        }

        public string Export(int elementId)
        {
            var lovCodes = new List<string>();
            var portletType = portalUnitOfWork.PortletRepository.GetById(elementId).PortletType;
            // Single throws unless exactly one package has the portlet's type as its code.
            lovCodes.AddRange(packages.Single(x=>x.Code == portletType).GetAssociatedListOfValues(elementId));
            // An empty string, not an empty JSON array, marks a portlet without lists.
            return lovCodes.Count <= 0 ? string.Empty : JsonSerializer.SerializeToString(exportCache.GetListOfValues(lovCodes));
        }
    }
}
