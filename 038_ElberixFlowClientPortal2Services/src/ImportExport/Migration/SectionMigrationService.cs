/*
 * Maps one Portal section to its Portal2 portlet containers by passing the section's children to
 * the container migration executor, which sorts them, places them in one row and drops the empty
 * ones.
 */
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using System.Collections.Generic;
using Portal1Dto = Elberix.Flow.Client.Portal.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration
{
    public class SectionMigrationService : ISectionMigrationService
    {
        private readonly IPortletContainerMigrationExecutor portletContainerMigrationExecutor;

        public SectionMigrationService(IPortletContainerMigrationExecutor portletContainerMigrationExecutor)
        {
            this.portletContainerMigrationExecutor = portletContainerMigrationExecutor;
        }

        public IList<PortletContainerExportDto> Map(Portal1Dto.ExportDto<Portal1Dto.SectionExportDto> sectionOld)
        {
            // sectionOld and its Data must be non-null, but a null Children list is fine because
            // the executor then returns an empty list.
            return portletContainerMigrationExecutor.Map(sectionOld.Data.Children);
        }
    }
}
