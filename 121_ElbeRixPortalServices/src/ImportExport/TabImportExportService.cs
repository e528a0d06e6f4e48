/*
 * Handles the top of the import/export hierarchy: tabs, each holding sections, which in turn hold
 * portlet containers. Import gives each tab a new translation code, collects those codes in order
 * in the returned view model, creates or replaces the tab, runs the tab content importers, and
 * then imports the tab's sections under the new tab id. Export packs each tab with its flow role
 * paths, one entry per tab content exporter, and its section export as Children. The
 * ImportObjectsMapper and ImportCache it uses are the same kinds the portlet service works with.
 */
namespace ElbeRix.Portal.Services.ImportExport
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using AutoMapper;
    using DAL.Repositories;
    using DTO.ImportExport;
    using Flow.Communication.DC.Portal.Models;
    using Interfaces;

    public class TabImportExportService : PortalElementImportExportService, ITabImportExportService
    {
        private readonly IHierarchicalEntityService<DTO.TabDto> tabHierarchicalEntityService;
        private readonly IPortalElementImportExportService<SectionExportDto> sectionImportExportService;
        private readonly IEnumerable<IPortalElementImportExportContent<TabExportDto>> tabElementImportExportContents;
        private readonly IVersionService versionService;
        private readonly ImportCache importCache;

        public TabImportExportService(
            IPortalUnitOfWork portalUnitOfWork,
            IHierarchicalEntityService<DTO.TabDto> tabHierarchicalEntityService,
            IPortalElementImportExportService<SectionExportDto> sectionImportExportService,
            IEnumerable<IPortalElementImportExportContent<TabExportDto>> tabElementImportExportContents,
            ImportObjectsMapper importObjectsMapper,
            IEnumerable<IPortalElementImportDataUpdater> portalElementImportDataUpdaters,
            IVersionService versionService,
            ImportCache importCache)
        {
            this.PortalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.tabHierarchicalEntityService = tabHierarchicalEntityService ?? throw new ArgumentNullException(nameof(tabHierarchicalEntityService));
            this.sectionImportExportService = sectionImportExportService ?? throw new ArgumentNullException(nameof(sectionImportExportService));
            this.tabElementImportExportContents = tabElementImportExportContents ?? throw new ArgumentNullException(nameof(tabElementImportExportContents));
            this.versionService = versionService ?? throw new ArgumentNullException(nameof(versionService));
            this.importCache = importCache ?? throw new ArgumentNullException(nameof(importCache));
            this.PortalElementImportDataUpdaters = portalElementImportDataUpdaters ?? throw new ArgumentNullException(nameof(portalElementImportDataUpdaters));
            this.ImportObjectsMapper = importObjectsMapper ?? throw new ArgumentNullException(nameof(importObjectsMapper));

            // As in the portlet service, the entity service skips its own commit and translation
            // handling; translations come through the content importers.
            this.tabHierarchicalEntityService.SkipCommit = true;
            this.tabHierarchicalEntityService.SkipTranslations = true;
        }

        public TabImportResultViewModel Import(IEnumerable<ExportDto<TabExportDto>> export, int parentId)
        {
            var tabList = export.ToList();
            var vm = new TabImportResultViewModel();
            foreach (var tabExportDto in tabList)
            {
                var tabDto = Mapper.Map<DTO.TabDto>(tabExportDto.Data);

                var newTranslationCode = Guid.NewGuid();
                // NewTabCodes receives one new code per tab, in input order.
                vm.NewTabCodes.Add(newTranslationCode);
                // The old code to new code pair is what the tab's translations content uses to
                // move text to the new code.
                this.ImportObjectsMapper.AddTranslationCodeMapping(tabDto.Code.ToString(), newTranslationCode.ToString());
                tabDto.Code = newTranslationCode;

                int tabId;

                // When Add is set a tab always becomes a new tab. If its internal name is already
                // taken, 32 hex digits from an "N"-formatted GUID are appended.
                if (this.ImportObjectsMapper.Add)
                {
                    if (this.importCache.TabInternalNameExists(tabDto.InternalName))
                    {
                        tabDto.InternalName = tabDto.InternalName + Guid.NewGuid().ToString("N");
                    }

                    tabId = this.tabHierarchicalEntityService.Add(parentId, tabDto);
                }
                else
                {
                    // Otherwise a tab with the same internal name is replaced. It is looked up by
                    // name in the import cache, without regard to parentId, removed from the
                    // portal with id parentId, and flushed. The new tab is then added with the old
                    // OrderId so it keeps its place.
                    if (this.importCache.TabInternalNameExists(tabDto.InternalName))
                    {
                        var oldTabDto = this.importCache.GetTabByInternalName(tabDto.InternalName);
                        this.PortalUnitOfWork.PortalRepository.GetById(parentId)
                            .Tabs.Remove(this.PortalUnitOfWork.TabRepository.GetById(oldTabDto.Id));

                        this.PortalUnitOfWork.Flush();

                        tabId = this.tabHierarchicalEntityService.Add(parentId, tabDto, oldTabDto.OrderId);
                        // Rewrites the Id on the record the cache returned so that it names the
                        // new tab.
                        oldTabDto.Id = tabId;
                    }
                    else
                    {
                        if (this.importCache.TabInternalNameExists(tabDto.InternalName))
                        {
                            tabDto.InternalName = tabDto.InternalName + Guid.NewGuid().ToString("N");
                        }

                        tabId = this.tabHierarchicalEntityService.Add(parentId, tabDto);
                    }
                }

                // Tab contents are imported before the tab's sections. Content types with no
                // matching importer are skipped.
                foreach (ContentExportDto importExportContent in tabExportDto.Contents)
                {
                    this.tabElementImportExportContents.FirstOrDefault(x => x.Type == importExportContent.ContentType)?.Import(tabId, importExportContent.ContentData);
                }

                // Sections are sorted by their exported OrderId and imported under the new tab id.
                this.sectionImportExportService.Import(tabExportDto.Data.Children.OrderBy(x => x.Data.OrderId), tabId);
            }

            return vm;
        }

        public ExportContainerDto<TabExportDto> Export(IEnumerable<int> ids)
        {
            var idList = ids.ToList();

            var exportData = new ExportContainerDto<TabExportDto>
            {
                Type = ExportElement.Portal,
                Version = this.versionService.CurrentVersion.ToString()
            };

            foreach (var id in idList)
            {
                var entityData = this.PortalUnitOfWork.TabRepository.GetById(id);

                var tabDto = Mapper.Map<TabExportDto>(entityData);

                // Only the role paths of the tab's flow groups are exported, collected into
                // FlowRoles.
                foreach (var flowGroupTab in entityData.FlowGroups)
                {
                    tabDto.FlowRoles.Add(flowGroupTab.RolePath);
                }

                var exportDto = new ExportDto<TabExportDto>
                {
                    Data = tabDto,
                };
                // Each registered exporter adds one entry, keyed by its Type so import can find
                // the matching importer.
                foreach (var importExportContent in this.tabElementImportExportContents)
                {
                    var contentData = importExportContent.Export(entityData.Id);

                    var contentExportDto = new ContentExportDto { ContentType = importExportContent.Type, ContentData = contentData };

                    exportDto.Contents.Add(contentExportDto);
                }

                // Children come from the section service, whose entries in turn nest the container
                // exports.
                var sectionsExport = this.sectionImportExportService.Export(entityData.Sections.Select(x => x.Id));
                exportDto.Data.Children = sectionsExport.Export.ToList();
                exportData.Export.Add(exportDto);
            }

            return exportData;
        }
    }
}
