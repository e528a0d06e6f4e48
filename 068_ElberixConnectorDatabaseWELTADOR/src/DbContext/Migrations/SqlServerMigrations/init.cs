/*
 * Declares an Entity Framework Core migration, tied to DatabaseConnectorDbContext by its
 * attributes and ordered by the timestamp in its id.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Elberix.Connector.Database.WELTADOR9.DbContext.Migrations.SqlServerMigrations
{
    /// <inheritdoc cref="Migration" />
    [DbContext(typeof(DatabaseConnectorDbContext))]
    [Migration("20240425092439_init")]
    public partial class init : Migration
    {
        /// <summary>
        /// EF Core needs a parameterless constructor to create the migration.
        /// </summary>
        public init()
        {
        }
    }
}
