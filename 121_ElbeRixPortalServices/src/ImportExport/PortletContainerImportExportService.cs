/*
 * Moves portlet containers, with their content sections and child portlets, into and out of export
 * packages. Export maps each container, collects a section from every registered container content
 * handler and nests the portlet export. Import creates each container under the given parent
 * through the hierarchy service. It records a mapping from the exported translation code to a
 * fresh Guid, replays the content sections against the new container id, then imports the
 * container's portlets under that id. In replace mode, a container with the same internal name in
 * the same parent is removed and its order position is reused. Otherwise, a name already known to
 * the import cache gets a random suffix.
 */
using AutoMapper;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.DTO.ImportExport;
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.TranslationEngine;
using NServiceKit.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using ContentExportDto = ElbeRix.Portal.DTO.ImportExport.ContentExportDto;

namespace ElbeRix.Portal.Services.ImportExport
{
    public class PortletContainerImportExportService : PortalElementImportExportService, IPortalElementImportExportService<PortletContainerExportDto>
    {
        private readonly IHierarchicalEntityService<PortletContainerDto> portletContainerHierarchicalEntityService;
        private readonly IPortalElementImportExportService<PortletExportDto> portletImportExportService;
        private readonly IEnumerable<IPortalElementImportExportContent<PortletContainerExportDto>> portletContainerImportExportContents;
        private readonly IVersionService versionService;
        private readonly ImportCache importCache;

        public PortletContainerImportExportService(
            PortalUnitOfWork portalUnitOfWork,
            IHierarchicalEntityService<PortletContainerDto> portletContainerHierarchicalEntityService,
            IPortalElementImportExportService<PortletExportDto> portletImportExportService,
            IEnumerable<IPortalElementImportExportContent<PortletContainerExportDto>> portletContainerImportExportContents,
            ImportObjectsMapper importObjectsMapper,
            IEnumerable<IPortalElementImportDataUpdater> portalElementImportDataUpdaters, 
            IVersionService versionService, 
            ImportCache importCache)
        {
            this.PortalUnitOfWork = portalUnitOfWork ?? throw new System.ArgumentNullException("portalUnitOfWork");
            this.portletContainerHierarchicalEntityService = portletContainerHierarchicalEntityService ?? throw new System.ArgumentNullException("portletContainerHierarchicalEntityService");
            this.portletImportExportService = portletImportExportService ?? throw new System.ArgumentNullException("portletImportExportService");
            this.portletContainerImportExportContents = portletContainerImportExportContents ?? throw new System.ArgumentNullException("portletContainerImportExportContents");
            this.versionService = versionService ?? throw new ArgumentNullException("versionService");
            this.importCache = importCache ?? throw new ArgumentNullException("importCache");
            this.PortalElementImportDataUpdaters = portalElementImportDataUpdaters;
            this.ImportObjectsMapper = importObjectsMapper ?? throw new System.ArgumentNullException("importObjectsMapper");
            // The hierarchy service neither commits nor writes translations here. Commits wait for
            // Complete or Rollback, and translations arrive through the container's Translations
            // content section.
            this.portletContainerHierarchicalEntityService.SkipCommit = true;
            this.portletContainerHierarchicalEntityService.SkipTranslations = true;
        }

        public void Import(IEnumerable<DTO.ImportExport.ExportDto<PortletContainerExportDto>> export, int parentId)
        {
            foreach (var dto in export.ToList())
            {
                var portletContainerDto = Mapper.Map<PortletContainerDto>(dto.Data);

                // Each imported container gets a new translation code. The old-to-new pair is
                // stored so the Translations handler can rekey the exported records. That handler
                // clears the mapping after use, so it holds one container at a time.
                var newTranslationCode = Guid.NewGuid();
                ImportObjectsMapper.AddTranslationCodeMapping(portletContainerDto.Code.ToString(), newTranslationCode.ToString());
                portletContainerDto.Code = newTranslationCode;
                int id;

                // Add mode never replaces anything. It only avoids internal-name clashes with
                // names the import cache already knows.
                if (ImportObjectsMapper.Add)
                {
                    if (importCache.PortletContainerInternalNameExists(portletContainerDto.InternalName))
                    {
                        // Format "N" appends 32 hex digits without hyphens. For example, "Header"
                        // becomes "Header" followed by those 32 characters.
                        portletContainerDto.InternalName = portletContainerDto.InternalName + Guid.NewGuid().ToString("N");
                    }
                    id = portletContainerHierarchicalEntityService.Add(parentId, portletContainerDto);
                }
                else if (importCache.PortletContainerInternalNameExistInContainer(portletContainerDto.InternalName, parentId))
                {
                    var existingContainer = importCache.GetPortletContainerByInternalName(portletContainerDto.InternalName, parentId);
                    // The existing container is detached from the parent section's collection and
                    // flushed before the new container is added at the same OrderId.
                    PortalUnitOfWork.SectionRepository.GetById(parentId).PortletContainers.Remove(PortalUnitOfWork.PortletContainerRepository.GetById(existingContainer.Id));
                    PortalUnitOfWork.Flush();
                    // Widths above 1 take the existing container's width, while 0 or 1 stay as
                    // exported. For example, imported 3 over existing 2 gives 2, and imported 1
                    // stays 1.
                    if (portletContainerDto.Width > 1)
                    {
                        portletContainerDto.Width = existingContainer.Width;
                    }
                    id = portletContainerHierarchicalEntityService.Add(parentId, portletContainerDto, existingContainer.OrderId);
                    // The cached entry now points at the new id, so later lookups in this import
                    // find the replacement.
                    existingContainer.Id = id;
                }
                else
                {
                    // Replace mode, but no same-named container in this parent: the container is
                    // added the way Add mode adds it.
                    if (importCache.PortletContainerInternalNameExists(portletContainerDto.InternalName))
                    {
                        portletContainerDto.InternalName = portletContainerDto.InternalName + Guid.NewGuid().ToString("N");
                    }
                    id = portletContainerHierarchicalEntityService.Add(parentId, portletContainerDto);
                }

                foreach (var importExportContent in dto.Contents)
                {
                    // Sections are imported against the new id. For the Translations section this
                    // also consumes the code mapping stored above.
                    portletContainerImportExportContents.FirstOrDefault(x => x.Type == importExportContent.ContentType)?.Import(id, importExportContent.ContentData);
                }
                // Child portlets are imported beneath the container just created.
                this.portletImportExportService.Import(dto.Data.Children, id);
            }
        }

        public ExportContainerDto<PortletContainerExportDto> Export(IEnumerable<int> ids)
        {
            var export = new ExportContainerDto<PortletContainerExportDto>
            {
                Type = ExportElement.PortletContainer,
                Version = this.versionService.CurrentVersion.ToString()
            };

            foreach (var id in ids)
            {
                var entity = PortalUnitOfWork.PortletContainerRepository.GetById(id);
                var dto = Mapper.Map<PortletContainerExportDto>(entity);

                var export2 = new ExportDto<PortletContainerExportDto>
                {
                    Data = dto
                };

                foreach (var portalElementImportExportContent in portletContainerImportExportContents)
                {
                    var importExportContent = new ContentExportDto()
                    {
                        ContentType = portalElementImportExportContent.Type,
                        ContentData = portalElementImportExportContent.Export(entity.Id)
                    };
                    export2.Contents.Add(importExportContent);
                }
                // Children are replaced by the portlet service's export of this container's
                // portlets.
                export2.Data.Children = this.portletImportExportService.Export(entity.Portlets.Select(x => x.Id)).Export.ToList();
                export.Export.Add(export2);
            }

            return export;
        }
    }
}
