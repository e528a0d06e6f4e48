using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;

#nullable disable

namespace Elberix.Connector.Database.WELTADOR9.DbContext.Migrations.SqliteMigrations
{
    [DbContext(typeof(DatabaseConnectorSqliteDbContext))]
    [Migration("20240416084206_init")]
    public partial class init : Migration
    {
    }
}
