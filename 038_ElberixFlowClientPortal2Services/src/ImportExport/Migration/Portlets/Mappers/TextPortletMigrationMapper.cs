/*
 * Maps an exported text portlet by setting its type to "Text" and copying the exported Content
 * into the configuration's Value. No properties are read, and the contents list passed in is not
 * used.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Plugins.Text;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.ListOfValue;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.MigrationLogger;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Helpers;
using PortletExportDto = Elberix.Flow.Client.Portal2.Dto.ImportExport.PortletExportDto;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Mappers
{
    public class TextPortletMigrationMapper : PortletMigrationMapperBase<TextConfiguration>
    {
        public TextPortletMigrationMapper(IListOfValueMigrationMapper listOfValueMigrationMapper,
            IMigrationLogger migrationLogger, IJsonOperations jsonOperations, INcJsonConverter converter) :
            base(listOfValueMigrationMapper, migrationLogger, jsonOperations, converter)
        {
        }

        protected override void MapPortletData(IList<ContentExportDto> contents, PortletExportDto mappedPortlet,
            TextConfiguration configuration,
            ExportDto<Elberix.Flow.Client.Portal.Dto.ImportExport.PortletExportDto> dataToMap)
        {
            mappedPortlet.PortletType = "Text";
            // Content is taken as-is, with no conversion or trimming.
            configuration.Value = dataToMap.Data.Content;
            // Empty or null content is reported through LogError, and Value keeps whatever was
            // copied.
            if (string.IsNullOrEmpty(configuration.Value)) LogError("You have to select value");
        }
    }
}
