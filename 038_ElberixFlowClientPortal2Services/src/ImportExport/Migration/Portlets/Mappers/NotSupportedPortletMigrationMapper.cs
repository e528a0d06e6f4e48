/*
 * Handles portlet types that have no migration. Map returns null, so callers get no mapped
 * portlet, and the MapPortletData override only logs a warning naming the portlet type, leaving
 * the portlet and configuration unchanged.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.ListOfValue;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.MigrationLogger;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Helpers;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Mappers
{
    public class NotSupportedPortletMigrationMapper : PortletMigrationMapperBase<PluginConfigurationBase>
    {
        public NotSupportedPortletMigrationMapper(IListOfValueMigrationMapper listOfValueMigrationMapper, IMigrationLogger migrationLoger, 
            IJsonOperations jsonOperations, INcJsonConverter converter) : base(listOfValueMigrationMapper, migrationLoger, jsonOperations, converter)
        {
        }

        /// <summary>
        /// Overrides the base entry point and returns null at once, without reading the exported
        /// data.
        /// </summary>
        public override Elberix.Flow.Client.Portal2.Dto.ImportExport.PortletExportDto Map()
        {
            return null;
        }
        protected override void MapPortletData(IList<ContentExportDto> contents, Elberix.Flow.Client.Portal2.Dto.ImportExport.PortletExportDto mappedPortlet, PluginConfigurationBase configuration,
            ExportDto<PortletExportDto> dataToMap)
        {
            // The warning includes the PortletType value set on the mapped portlet at the time of
            // the call.
            LogWarning($"Portlet {mappedPortlet.PortletType} not supported");
        }
    }
}
