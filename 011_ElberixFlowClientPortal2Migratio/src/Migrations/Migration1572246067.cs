/*
 * Rewrites the stored PresentationMode JSON so it carries PageCarouselEnabled set to false.
 * Execute reads the one property row through the property service, deserializes it into
 * PresentationModeMigrationOldModel, sets the flag, serializes it back and writes the result to
 * that row by Id with raw SQL.
 */
using System;
using System.Linq;
using Elberix.Flow.Client.Portal2.Dto.Settings;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Services;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    public class PresentationModeMigrationOldModel
    {
        public bool Enabled { get; set; }

        public bool[] HiddenItems { get; set; }

        public int[] CarouselPages { get; set; }

        public int PageTimeout { get; set; }

        public bool PageCarouselEnabled { get; set; }
    }

    public class Migration1572246067 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        private readonly IPortalPropertyService propertyService;

        private readonly INcJsonConverter converter;

        public int MigrationTimeStamp => 1572246067;

        public Migration1572246067(IExecuteRawSqlService executeRawSqlService, IPortalPropertyService propertyService, INcJsonConverter converter)
        {
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
            this.propertyService = propertyService ?? throw new ArgumentNullException(nameof(propertyService));
            this.converter = converter ?? throw new ArgumentNullException(nameof(converter));
        }

        public void Execute()
        {
            // Single throws InvalidOperationException when there is no PresentationMode row or
            // more than one, which stops the migration before any update runs.
            var presentationMode = propertyService.GetProperties().Single(p => p.PropertyKey == "PresentationMode");
            var presentationModeObj = converter.DeserializeObject<PresentationModeMigrationOldModel>(presentationMode.PropertyValue);
            presentationModeObj.PageCarouselEnabled = false;
            var value = converter.SerializeObject(presentationModeObj);
            // Doubling single quotes keeps the JSON a valid SQL string literal, so a'b becomes
            // a''b; if the serializer returns null, the concatenation below writes an empty
            // literal.
            var escapedValue = value?.Replace("'", "''");
            // The WHERE targets the Id read above, so only that one row changes.
            executeRawSqlService.Execute("UPDATE [PortalProperty] SET [PropertyValue] = '" + escapedValue + "' WHERE ID = " + presentationMode.Id.ToString());
        }
    }
}
