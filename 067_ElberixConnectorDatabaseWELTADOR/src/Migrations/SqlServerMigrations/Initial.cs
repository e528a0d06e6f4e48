#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

namespace Elberix.Connector.Database.WELTADOR10.Migrations.SqlServerMigrations
{
    /// <inheritdoc />
    public partial class Initial : Migration
    {
    }
}
