/*
 * Migration that adds two cascading-lookup columns to the Lov table when they are missing, then
 * fills them for each Lov that has a stored configuration. The columns are created through raw SQL
 * guarded by ColumnExists, so a rerun does not try to add a column twice. The column adds run
 * before the repository loop, because the loop assigns IsCascading and CascadingLookupLovId on the
 * entities.
 */
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Services;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    public class Migration1689020460 : IMigration
    {
        private readonly IPortalUnitOfWork portalUnitOfWork;
        private readonly IExecuteRawSqlService executeRawSqlService;

        public int MigrationTimeStamp => 1689020460;

        public Migration1689020460(
            IPortalUnitOfWork portalUnitOfWork,
            IExecuteRawSqlService executeRawSqlService
            )
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        public void Execute()
        {
            if (!executeRawSqlService.ColumnExists("Lov", "IsCascading"))
            {
                string queryAdd = @"ALTER TABLE Lov ADD IsCascading BIT";
                executeRawSqlService.Execute(queryAdd);
            }

            if (!executeRawSqlService.ColumnExists("Lov", "CascadingLookupLovId"))
            {
                string queryAdd = @"ALTER TABLE Lov ADD CascadingLookupLovId TEXT";
                executeRawSqlService.Execute(queryAdd);
            }

            foreach (var lov in portalUnitOfWork.LovRepository.Get())
            {
                if(lov.Configuration != null)
                {
                    var configuration = JsonConvert.DeserializeObject<StandardDataSourceConfiguration>(lov.Configuration);

                    // Data sources that are not of the database type keep the default of false.
                    bool isLovLookup = false;
                    if (configuration.DataSourceType == DatasourceTypeDto.Database)
                    {
                        // A brace anywhere in the query text counts as a lookup. For example,
                        // "WHERE ParentId = {Parent}" gives true, while a query without braces, or
                        // no query text at all, gives false.
                        isLovLookup = configuration.Query?.QueryText?.Contains('{') ?? false;
                    }

                    lov.IsCascading = isLovLookup;
                    // The lookup Lov reference is always cleared here, whatever value IsCascading
                    // takes.
                    lov.CascadingLookupLovId = null;
                }
            }
        }
    }
}
