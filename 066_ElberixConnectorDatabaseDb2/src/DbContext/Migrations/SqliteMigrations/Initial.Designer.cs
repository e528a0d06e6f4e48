#nullable disable
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Elberix.Connector.Database.Db2.DbContext.Migrations.SqliteMigrations
{
    [DbContext(typeof(DatabaseConnectorSqliteDbContext))]
    [Migration("20230905103410_Initial")]
    public partial class Initial : Migration
    {
    }
}
