/*
 * Checks that the stored PresentationMode property still deserializes into the old
 * presentation-mode model. If deserialization throws, the stored value is replaced with a default
 * JSON object that has presentation and the page carousel switched off, empty item lists and a
 * zero page timeout. A value that parses is left exactly as it is.
 */
namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    using System;
    using System.Linq;
    using DAL.Entities;
    using Dto.Settings;
    using Misc.NcJsonConverter;
    using Plugins.Interfaces;
    using Services;

    public class Migration1601388187 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;
        private readonly IPortalPropertyService propertyService;
        private readonly INcJsonConverter converter;

        public int MigrationTimeStamp => 1601388187;

        public Migration1601388187(IExecuteRawSqlService executeRawSqlService, IPortalPropertyService propertyService, INcJsonConverter converter)
        {
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
            this.propertyService = propertyService ?? throw new ArgumentNullException(nameof(propertyService));
            this.converter = converter ?? throw new ArgumentNullException(nameof(converter));
        }

        public void Execute()
        {
            // Single throws when no PresentationMode row exists or when several do, which stops
            // the migration before anything is written.
            PortalPropertyDto property = this.propertyService.GetProperties().Single(p => p.PropertyKey == "PresentationMode");

            // The deserialized object is discarded, because only whether the call throws matters
            // here.
            try
            {
                // This is here to catch bad data
                this.converter.DeserializeObject<PresentationModeMigrationOldModel>(
                    property.PropertyValue);
            }
            catch
            {
                // Default value written in place of unreadable data, for example when
                // PropertyValue is not valid JSON for the model.
                string sqlStatement =
                    "{\"Enabled\":false, \"HiddenItems\":[], \"CarouselPages\":[], \"PageTimeout\":0, \"PageCarouselEnabled\": false}";

                // Table and column names come from nameof, so they follow the entity classes, and
                // the row is picked by the Id of the property read above.
                this.executeRawSqlService.Execute(
                    $"UPDATE [{nameof(PortalProperty)}] SET [{nameof(PortalProperty.PropertyValue)}] = '{sqlStatement}' WHERE ID = {property.Id}");
            }
        }
    }
}
