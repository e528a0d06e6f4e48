/*
 * Maps a Portal portlet list to Portal2 portlets through the portlet migration service and
 * discards null results. When more than one portlet remains, 100 is split evenly among them as
 * their Size.
 */
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using System.Collections.Generic;
using System.Linq;
using Portal1Dto = Elberix.Flow.Client.Portal.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration
{
    public class PortletMigrationExecutor : IPortletMigrationExecutor
    {
        private readonly IPortletMigrationService portletMigrationService;

        public PortletMigrationExecutor(IPortletMigrationService portletMigrationService)
        {
            this.portletMigrationService = portletMigrationService;
        }

        public IList<PortletExportDto> Map(IEnumerable<Portal1Dto.ExportDto<Portal1Dto.PortletExportDto>> portlets)
        {
            if (portlets == null)
            {
                return new List<PortletExportDto>();
            }

            // Nulls are removed before counting, so the Size shares depend only on the portlets
            // that mapped.
            List<PortletExportDto> mappedPortlets = portlets
                .Select(p => portletMigrationService.Map(p))
                .Where(mappedPortlet => mappedPortlet != null)
                .ToList();

            // A single portlet keeps the Size its mapper set. Three portlets each get 100m / 3 =
            // 33.33…, and in decimal the three shares sum to slightly under 100.
            if (mappedPortlets.Count > 1)
            {
                decimal sizeOfOnePortlet = 100m / mappedPortlets.Count();

                foreach (PortletExportDto item in mappedPortlets)
                {
                    item.Size = sizeOfOnePortlet;
                }
            }

            return mappedPortlets;
        }
    }
}
