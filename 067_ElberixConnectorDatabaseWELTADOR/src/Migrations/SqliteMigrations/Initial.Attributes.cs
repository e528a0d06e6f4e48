using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Elberix.Connector.Database.WELTADOR10.DbContext;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Sqlite.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Sqlite.Migrations.Internal;

#nullable disable

namespace Elberix.Connector.Database.WELTADOR10.Migrations.SqliteMigrations
{
    [DbContext(typeof(DatabaseConnectorSqliteDbContext))]
    [Migration("20231024142950_Initial")]
    public partial class Initial : Migration
    {
    }
}
