/*
 * Exports whole portals with their content sections and tab trees, and imports them under a
 * parent. Export maps each portal entity and asks every registered content handler for its
 * serialized section. It then nests the tab export produced by tabImportExportService. Import
 * replays each section through the handler whose Type matches, then hands the tabs, in OrderId
 * order, to the tab service. When the mapper is not in Add mode, the import first deletes existing
 * tabs, lists of values, global variables, flow-group links and most translations. The tab
 * hierarchy service is told not to commit, so tab changes wait for the shared Complete or
 * Rollback.
 */
using AutoMapper;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.DTO.ImportExport;
using ElbeRix.Portal.Interfaces;
using System.Collections.Generic;
using System.Linq;
using NServiceKit.Text;

namespace ElbeRix.Portal.Services.ImportExport
{
    public class PortalImportExportService : PortalElementImportExportService, IPortalElementImportExportService<PortalExportDto>
    {
        private readonly IHierarchicalEntityService<DTO.TabDto> tabHierarchicalEntityService;
        private readonly ITabImportExportService tabImportExportService;
        private readonly IEnumerable<IPortalElementImportExportContent<PortalExportDto>> portalElementImportExportContents;
        private readonly IVersionService versionService;
        private readonly IExecuteRawSqlService executeRawSqlService;
        
        public PortalImportExportService(
            PortalUnitOfWork portalUnitOfWork,
            IHierarchicalEntityService<DTO.TabDto> tabHierarchicalEntityService,
            ITabImportExportService tabImportExportService,
            IEnumerable<IPortalElementImportExportContent<PortalExportDto>> portalElementImportExportContents,
            ImportObjectsMapper importObjectsMapper,
            IEnumerable<IPortalElementImportDataUpdater> portalElementImportDataUpdaters,
            IVersionService versionService, 
            IExecuteRawSqlService executeRawSqlService)
        {
            PortalUnitOfWork = portalUnitOfWork ?? throw new System.ArgumentNullException("portalUnitOfWork");
            this.tabHierarchicalEntityService = tabHierarchicalEntityService ?? throw new System.ArgumentNullException("tabHierarchicalEntityService");
            this.tabImportExportService = tabImportExportService ?? throw new System.ArgumentNullException("tabImportExportService");
            this.portalElementImportExportContents = portalElementImportExportContents ?? throw new System.ArgumentNullException("portalElementImportExportContents");
            this.versionService = versionService ?? throw new System.ArgumentNullException("versionService");
            this.executeRawSqlService = executeRawSqlService ?? throw new System.ArgumentNullException("executeRawSqlService");
            PortalElementImportDataUpdaters = portalElementImportDataUpdaters ?? throw new System.ArgumentNullException("portalElementImportDataUpdaters");
            ImportObjectsMapper = importObjectsMapper ?? throw new System.ArgumentNullException("importObjectsMapper");
            // Tab changes made during an import are therefore not committed by the hierarchy
            // service on its own.
            this.tabHierarchicalEntityService.SkipCommit = true;
        }
        
        public void Import(IEnumerable<ExportDto<PortalExportDto>> export, int parentId)
        {
            // The input is materialized once, because it is counted and then enumerated.
            var dtos = export.ToList();
            // In replace mode the existing content is wiped once, before the first portal
            // package is restored.
            if (!ImportObjectsMapper.Add && dtos.Count > 0)
            {
                // Replace mode runs only when at least one portal is imported, so an empty import
                // deletes nothing. The deletes run once, ahead of all portals.
                executeRawSqlService.Execute("DELETE FROM Tab", true);
                executeRawSqlService.Execute("DELETE FROM Lov", true);
                executeRawSqlService.Execute("DELETE FROM GlobalVariable", true);
                executeRawSqlService.Execute("DELETE FROM FlowGroupTab", true);
                // Translation rows of type 0 or 1 survive; every other type is removed.
                executeRawSqlService.Execute("DELETE FROM Translation Where TranslationType != 0 AND TranslationType != 1", true);
            }

            foreach (var dto in dtos)
            {
                foreach (var importExportContent in dto.Contents)
                {
                    // A section whose ContentType matches no handler is skipped by the
                    // null-conditional call. If two handlers share a Type, only the first one gets
                    // the data. Sections are attached to parentId, because no new portal row is
                    // created here.
                    portalElementImportExportContents.FirstOrDefault(x => x.Type == importExportContent.ContentType)?.Import(parentId, importExportContent.ContentData);
                }
                // Ordering by OrderId adds tabs in their exported sequence. For example, tabs with
                // OrderId 3, 1, 2 are imported as 1, 2, 3.
                tabImportExportService.Import(dto.Data.Children.OrderBy(x=>x.Data.OrderId), parentId);
            }
        }

        public ExportContainerDto<PortalExportDto> Export(IEnumerable<int> ids)
        {
            var idsList = ids.ToList();

            var exportContainer = new ExportContainerDto<PortalExportDto>
            {
                Type = ExportElement.Portal,
                Version = this.versionService.CurrentVersion.ToString()
            };

            foreach (var id in idsList)
            {
                var entity = PortalUnitOfWork.PortalRepository.GetById(id);
                var portal = Mapper.Map<PortalExportDto>(entity);

                var export = new ExportDto<PortalExportDto>
                {
                    Data = portal
                };

                // Every registered handler adds a section, even when its data is an empty string.
                // This lets import dispatch by ContentType alone.
                foreach (var portalElementImportExportContent in portalElementImportExportContents)
                {
                    var importExportContent = new ContentExportDto()
                    {
                        ContentType = portalElementImportExportContent.Type,
                        ContentData = portalElementImportExportContent.Export(entity.Id)
                    };

                    export.Contents.Add(importExportContent);
                }

                // The mapped Children are replaced by the tab service's export of this portal's
                // tabs, so the tab tree travels inside the portal item.
                export.Data.Children = tabImportExportService.Export(entity.Tabs.Select(x=>x.Id)).Export.ToList();
                exportContainer.Export.Add(export);
            }
            
            return exportContainer;
        }
    }
}
