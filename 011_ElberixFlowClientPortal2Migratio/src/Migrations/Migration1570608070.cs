/*
 * Seeds the PresentationMode portal property with a JSON document that has Enabled false, empty
 * HiddenItems and CarouselPages arrays, and a zero PageTimeout.
 */
using System;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Services;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    public class Migration1570608070 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        public int MigrationTimeStamp => 1570608070;

        public Migration1570608070(IExecuteRawSqlService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        public void Execute()
        {
            // The JSON holds no single quote, so wrapping it in quotes below yields a valid SQL
            // literal; adding text with an apostrophe would need the quote doubling done in
            // Migration1572246067.
            var presentationModeModel = "{\"Enabled\":false, " +
                                         "\"HiddenItems\":[], " +
                                         "\"CarouselPages\":[], " +
                                         "\"PageTimeout\":0}";
            executeRawSqlService.Execute("INSERT INTO [PortalProperty] ([PropertyKey], [PropertyValue]) " +
                                         "VALUES ('PresentationMode', " +
                                         "'" + presentationModeModel + "')");
        }
    }
}
