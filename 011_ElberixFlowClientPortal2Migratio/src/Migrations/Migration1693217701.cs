/*
 * Migration that flags base themes and recreates one theme row through raw SQL, then trims
 * trailing whitespace from every theme name through the repository. The IsBase column is added
 * only when ColumnExists reports it missing. That step must come first, because every later
 * statement references IsBase.
 */
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Services;
using System;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    public class Migration1693217701 : IMigration
    {

        private readonly IExecuteRawSqlService executeRawSqlService;
        private readonly IPortalUnitOfWork portalUnitOfWork;

        public int MigrationTimeStamp => 1693217701;

        public Migration1693217701(
            IExecuteRawSqlService executeRawSqlService,
            IPortalUnitOfWork portalUnitOfWork
            )
        {
            this.executeRawSqlService = executeRawSqlService;
            this.portalUnitOfWork = portalUnitOfWork;
        }

        public void Execute()
        {
            if (!executeRawSqlService.ColumnExists("Theme", "IsBase"))
            {
                string queryAdd = @"ALTER TABLE Theme ADD IsBase BIT DEFAULT 0";
                executeRawSqlService.Execute(queryAdd);
            }

            // Two named themes are flagged as base, and all other rows keep whatever IsBase value
            // they already had.
            string queryBase = @"UPDATE Theme SET IsBase = 1 where Name IN  ('Elberix', 'Dark')";
            executeRawSqlService.Execute(queryBase);

            // Deleting by name before the insert means a rerun replaces the row instead of adding
            // a second row with the same name.
            string queryDelete = @"DELETE FROM Theme where Name IN  ('Elberix Royal Blue')";
            executeRawSqlService.Execute(queryDelete);

            // Each color column holds a JSON object stored as text, and each doubled quote in this
            // verbatim string stands for one double-quote character.
            string queryAdded = @"INSERT INTO Theme (
                Name,
                PrimaryColor,
                SecondaryColor,
                Text,
                PrimaryText,
                SecondaryText,
                Background,
                DashboardBackground,
                IsBase)
            VALUES 
                (
                'Elberix Royal Blue',
                '{""light"":""#004ECC"",""dark"":""#000FA8"",""base"":""#3673CE""}',
                '{""light"":""#ffffff"",""dark"":""#E4E8EF"",""base"":""#F4F6F8""}',
                '{""medium"":""#465466"",""light"":""#C6C6C6"",""base"":""#212121""}',
                '{""medium"":""#ffffffCC"",""light"":""#ffffff99"",""base"":""#ffffff""}',
                '{""medium"":""#465466"",""light"":""#C6C6C6"",""base"":""#212121""}',
                '{""base"":""#ffffff""}',
                '{""base"":""#EBEFF3""}',
                 1);
            ";
            executeRawSqlService.Execute(queryAdded);

            var themes = portalUnitOfWork.ThemeRepository.Get();
            foreach (var theme in themes)
            {
                // For example, "Dark  " becomes "Dark", and a null name stays null.
                theme.Name = theme.Name?.TrimEnd();
            }
        }
    }
}
