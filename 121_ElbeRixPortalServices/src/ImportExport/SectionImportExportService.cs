/*
 * Imports and exports sections, which sit between tabs and portlet containers. Import adds each
 * section under the given parent, then passes its child containers, sorted by OrderId, to the
 * portlet container service with the new section id as their parent. Export builds each section's
 * DTO and fills its Children with the container export for that section's containers. No id or
 * name mapping happens at this level.
 */
namespace ElbeRix.Portal.Services.ImportExport
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using AutoMapper;
    using DAL.Repositories;
    using DTO.ImportExport;
    using Interfaces;

    public class SectionImportExportService : PortalElementImportExportService, IPortalElementImportExportService<SectionExportDto>
    {
        private readonly PortalUnitOfWork portalUnitOfWork;
        private readonly IHierarchicalEntityService<DTO.SectionDto> sectionHierarchicalEntityService;
        private readonly IPortalElementImportExportService<PortletContainerExportDto> portletContainerImportExportService;
        private readonly IVersionService versionService;

        public SectionImportExportService(
            PortalUnitOfWork portalUnitOfWork,
            IHierarchicalEntityService<DTO.SectionDto> sectionHierarchicalEntityService,
            IPortalElementImportExportService<PortletContainerExportDto> portletContainerImportExportService,
            IVersionService versionService)
        {
            if (portalUnitOfWork == null)
            {
                throw new ArgumentNullException(nameof(portalUnitOfWork));
            }

            if (sectionHierarchicalEntityService == null)
            {
                throw new ArgumentNullException(nameof(sectionHierarchicalEntityService));
            }

            if (portletContainerImportExportService == null)
            {
                throw new ArgumentNullException(nameof(portletContainerImportExportService));
            }

            if (versionService == null)
            {
                throw new ArgumentNullException(nameof(versionService));
            }

            this.portalUnitOfWork = portalUnitOfWork;
            this.sectionHierarchicalEntityService = sectionHierarchicalEntityService;
            this.portletContainerImportExportService = portletContainerImportExportService;
            this.versionService = versionService;

            // Only commits are skipped; unlike the tab and portlet services, this entity service
            // keeps its translation handling switched on.
            this.sectionHierarchicalEntityService.SkipCommit = true;
        }

        public void Import(IEnumerable<ExportDto<SectionExportDto>> export, int parentId)
        {
            // The input is materialized once. Each section is added before its children so they
            // have a parent id to attach to.
            foreach (var sectionExportDto in export.ToList())
            {
                var sectionDto = Mapper.Map<DTO.SectionDto>(sectionExportDto.Data);
                int sectionId = this.sectionHierarchicalEntityService.Add(parentId, sectionDto);

                this.portletContainerImportExportService.Import(
                    sectionExportDto.Data.Children.OrderBy(x => x.Data.OrderId),
                    sectionId);
            }
        }

        public ExportContainerDto<SectionExportDto> Export(IEnumerable<int> ids)
        {
            var exportData = new ExportContainerDto<SectionExportDto>
            {
                Type = ExportElement.Section,
                Version = this.versionService.CurrentVersion.ToString(),
            };

            // ids is enumerated once, in the caller's order.
            foreach (var id in ids)
            {
                var entityData = this.portalUnitOfWork.SectionRepository.GetById(id);
                var section = Mapper.Map<SectionExportDto>(entityData);
                var exportDto = new ExportDto<SectionExportDto>
                                    {
                                        Data = section,
                                    };
                // Only the Export list of the nested container is kept; its Type and Version are
                // dropped because the section-level container carries the version.
                exportDto.Data.Children = this.portletContainerImportExportService.Export(entityData.PortletContainers.Select(x => x.Id)).Export.ToList();

                exportData.Export.Add(exportDto);
            }

            return exportData;
        }
    }
}
