/*
 * Imports and exports portlets together with the contents attached to them. Import gives each
 * portlet a new translation code, new query ids and a new entity id, and records each old-to-new
 * pair in the shared ImportObjectsMapper. It then lets the portlet's plugin package rewrite the
 * ids held in its properties and hands each exported content blob to the content importer of the
 * same type. Those importers, such as the Translations one, read the mapper's translation codes,
 * so every mapping must be in place before the content loop runs. Export mirrors this: it packs
 * the portlet data with one content entry per registered content exporter.
 */
namespace ElbeRix.Portal.Services.ImportExport
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using AutoMapper;
    using DAL.Repositories;
    using DTO.DataSource;
    using DTO.ImportExport;
    using Interfaces;

    public class PortletImportExportService : PortalElementImportExportService, IPortalElementImportExportService<PortletExportDto>
    {
        private readonly IHierarchicalEntityService<DTO.PortletDto> portletHierarchicalEntityService;
        private readonly IEnumerable<IPluginPackage> packages;
        /// <summary>
        /// Content handlers are matched by their Type string: import picks the first handler whose
        /// Type equals a content entry's ContentType, while export runs all of them.
        /// </summary>
        private readonly IEnumerable<IPortalElementImportExportContent<PortletExportDto>> importExportContents;
        private readonly IVersionService versionService;
        private readonly ImportCache importCache;

        public PortletImportExportService(
            PortalUnitOfWork portalUnitOfWork,
            IHierarchicalEntityService<DTO.PortletDto> portletHierarchicalEntityService,
            IEnumerable<IPluginPackage> packages,
            IEnumerable<IPortalElementImportExportContent<PortletExportDto>> importExportContents,
            ImportObjectsMapper importObjectsMapper,
            IEnumerable<IPortalElementImportDataUpdater> portalElementImportDataUpdaters,
            IVersionService versionService,
            ImportCache importCache)
        {
            this.PortalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.portletHierarchicalEntityService = portletHierarchicalEntityService ?? throw new ArgumentNullException(nameof(portletHierarchicalEntityService));
            this.packages = packages ?? throw new ArgumentNullException(nameof(packages));
            this.importExportContents = importExportContents ?? throw new ArgumentNullException(nameof(importExportContents));
            this.versionService = versionService ?? throw new ArgumentNullException(nameof(versionService));
            this.importCache = importCache ?? throw new ArgumentNullException(nameof(importCache));
            this.PortalElementImportDataUpdaters = portalElementImportDataUpdaters ?? throw new ArgumentNullException(nameof(portalElementImportDataUpdaters));
            this.ImportObjectsMapper = importObjectsMapper ?? throw new ArgumentNullException(nameof(importObjectsMapper));

            // The injected entity service is told to skip its own commit and translation handling.
            // Translations arrive later through the content importers, and this class itself only
            // flushes, never commits.
            this.portletHierarchicalEntityService.SkipCommit = true;
            this.portletHierarchicalEntityService.SkipTranslations = true;
        }

        public void Import(IEnumerable<ExportDto<PortletExportDto>> export, int parentId)
        {
            // The input is materialized once. Portlets whose plugin is not installed are skipped
            // entirely, so no id or translation mappings are recorded for them.
            foreach (var portletExportDto in export.ToList())
            {
                var portletDto = Mapper.Map<DTO.PortletDto>(portletExportDto.Data);

                if (!this.importCache.PluginIsInstalled(portletDto.PortletType))
                {
                    continue;
                }

                // The old code to new code pair lets the translations content move text from the
                // exported code to the new one. That importer clears the dictionary after each
                // successful import.
                var newTranslationCode = Guid.NewGuid();
                this.ImportObjectsMapper.AddTranslationCodeMapping(portletDto.Code.ToString(), newTranslationCode.ToString());
                portletDto.Code = newTranslationCode;

                // Each query gets a fresh GUID, and the old-to-new pairs are later passed to the
                // plugin package so properties that name a query follow it. Two queries with the
                // same id in one portlet make Dictionary.Add throw.
                var queryIds = new Dictionary<Guid, Guid>();
                foreach (var query in portletDto.Queries)
                {
                    var oldQueryGuid = query.Id;
                    query.Id = Guid.NewGuid();
                    queryIds.Add(oldQueryGuid, query.Id);
                }

                int portetId;
                // When Add is set the import always creates a new portlet. If the internal name is
                // already used anywhere, 32 hex digits from an "N"-formatted GUID are appended, so
                // "News" becomes "News" followed by those digits.
                if (this.ImportObjectsMapper.Add)
                {
                    if (this.importCache.PortletInternalNameExists(portletDto.InternalName))
                    {
                        portletDto.InternalName = portletDto.InternalName + Guid.NewGuid().ToString("N");
                    }

                    portetId = this.portletHierarchicalEntityService.Add(parentId, portletDto, null);
                }
                else
                {
                    // Otherwise a portlet with the same internal name in the target container is
                    // replaced. It is removed from the container and the removal is flushed before
                    // the new one is added, and the new portlet takes the old OrderId so it keeps
                    // the old position.
                    if (this.importCache.PortletInternalNameExistsInContainer(portletDto.InternalName, parentId))
                    {
                        var oldPortlet = this.importCache.GetPortletByInternalName(portletDto.InternalName, parentId);
                        this.PortalUnitOfWork.PortletContainerRepository.GetById(parentId).Portlets.Remove(this.PortalUnitOfWork.PortletRepository.GetById(oldPortlet.Id));
                        this.PortalUnitOfWork.Flush();

                        portetId = this.portletHierarchicalEntityService.Add(parentId, portletDto, oldPortlet.OrderId);
                        // Rewrites the Id on the record the cache returned so that it names the
                        // newly added portlet.
                        oldPortlet.Id = portetId;
                    }
                    else
                    {
                        // No match exists in this container, but a match elsewhere still forces a
                        // unique suffix, as in the Add branch.
                        if (this.importCache.PortletInternalNameExists(portletDto.InternalName))
                        {
                            portletDto.InternalName = portletDto.InternalName + Guid.NewGuid().ToString("N");
                        }

                        portetId = this.portletHierarchicalEntityService.Add(parentId, portletDto, null);
                    }
                }

                // Records the exported id to new id pair so later steps can translate portlet
                // references through the mapper.
                this.ImportObjectsMapper.AddPortletIdMapping(portletExportDto.Data.OldId, portetId);

                // Single throws unless exactly one package has the portlet's type code. The
                // package rewrites object ids inside the new portlet's properties and returns more
                // translation code pairs, which are merged into the mapper before the contents
                // run.
                IReadOnlyDictionary<string, string> translations = this.packages
                    .Single(x => x.Code == portletDto.PortletType)
                    .SetNewObjectIdsForPortletProperties(portetId);

                this.packages.Single(x => x.Code == portletDto.PortletType)
                    .SetNewQueryIdsForPortletProperties(portetId, queryIds);

                this.ImportObjectsMapper.AddTranslationCodeMappings(translations);
                // A content entry with no matching importer is skipped without error through the
                // null-conditional call.
                foreach (ContentExportDto importExportContent in portletExportDto.Contents)
                {
                    this.importExportContents.FirstOrDefault(x => x.Type == importExportContent.ContentType)?.Import(portetId, importExportContent.ContentData);
                }
            }
        }

        public ExportContainerDto<PortletExportDto> Export(IEnumerable<int> ids)
        {
            var idList = ids.ToList();

            var exportData = new ExportContainerDto<PortletExportDto>
                                 {
                                     Type = ExportElement.Portlet,
                                     Version = this.versionService.CurrentVersion.ToString()
                                 };

            foreach (var id in idList)
            {
                // Applies the same plugin check as import, so portlets of uninstalled plugins are
                // left out of the export container.
                var entityData = this.PortalUnitOfWork.PortletRepository.GetById(id);
                if (!this.importCache.PluginIsInstalled(entityData.PortletType))
                {
                    continue;
                }

                var portletDto = Mapper.Map<PortletExportDto>(entityData);

                var exportDto = new ExportDto<PortletExportDto>
                                    {
                                        Data = portletDto,
                                    };
                // Every registered content exporter adds one entry, whatever it returns. The entry
                // carries the exporter's Type so that import can route it back to the same
                // handler.
                foreach (var importExportContent in this.importExportContents)
                {
                    var contentData = importExportContent.Export(entityData.Id);

                    var contentExportDto = new ContentExportDto { ContentType = importExportContent.Type, ContentData = contentData };

                    exportDto.Contents.Add(contentExportDto);
                }

                exportData.Export.Add(exportDto);
            }

            return exportData;
        }
    }
}
