/*
 * Turns a Portal tab's sections into one Portal2 container list. The section migration service
 * maps each section to its own container list in input order, and the section merger then stacks
 * those lists into one. A null list gives an empty list.
 */
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using System;
using System.Collections.Generic;
using System.Linq;
using Portal1Dto = Elberix.Flow.Client.Portal.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration
{
    public class SectionMigrationExecutor : ISectionMigrationExecutor
    {
        private readonly ISectionMigrationService sectionMigrationService;
        private readonly ISectionMergeExecutor sectionMerger;

        public SectionMigrationExecutor(ISectionMigrationService sectionMigrationService, ISectionMergeExecutor sectionMerger)
        {
            this.sectionMigrationService = sectionMigrationService ?? throw new ArgumentNullException(nameof(sectionMigrationService));
            this.sectionMerger = sectionMerger ?? throw new ArgumentNullException(nameof(sectionMerger));
        }

        public IList<PortletContainerExportDto> Map(IList<Portal1Dto.ExportDto<Portal1Dto.SectionExportDto>> sectionsOld)
        {
            if (sectionsOld == null)
            {
                return new List<PortletContainerExportDto>();
            }

            // ToList maps every section before merging and keeps the section order, which the
            // merger uses to decide which section sits higher.
            List<IList<PortletContainerExportDto>> portletContainerCollections =
                sectionsOld.Select(section => sectionMigrationService.Map(section)).ToList();

            return sectionMerger.Merge(portletContainerCollections);
        }
    }
}
