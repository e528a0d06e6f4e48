/*
 * Maps an old-portal inbox portlet by marking it as an Inbox portlet and copying the selected
 * inbox id from the old "inboxId" property, which defaults to an empty string when it is absent.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Plugins.Inbox;
using Elberix.Flow.Client.Portal.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.ListOfValue;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.MigrationLogger;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Helpers;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Mappers
{
    public class InboxPortletMigrationMapper : PortletMigrationMapperBase<InboxConfiguration>
    {
        public InboxPortletMigrationMapper(
            IListOfValueMigrationMapper listOfValueMigrationMapper,
            IMigrationLogger migrationLogger,
            IJsonOperations jsonOperations,
            INcJsonConverter converter) : base(listOfValueMigrationMapper, migrationLogger, jsonOperations, converter)
        {
        }

        protected override void MapPortletData(
            IList<ContentExportDto> contents,
            Elberix.Flow.Client.Portal2.Dto.ImportExport.PortletExportDto mappedPortlet,
            InboxConfiguration configuration,
            Elberix.Flow.Client.Portal.Dto.ImportExport.ExportDto<Elberix.Flow.Client.Portal.Dto.ImportExport.PortletExportDto> dataToMap)
        {
            mappedPortlet.PortletType = "Inbox";
            configuration.PickedInboxId = GetStringValue(dataToMap.Data.Properties, "inboxId", "");

            // A missing or empty inbox id is logged as an error but does not stop the mapping; the
            // empty value stays in PickedInboxId.
            if (string.IsNullOrEmpty(configuration.PickedInboxId))
            {
                LogError("No Inbox selected");
            }
        }
    }
}
