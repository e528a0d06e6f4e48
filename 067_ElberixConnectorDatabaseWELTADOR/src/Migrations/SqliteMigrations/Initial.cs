using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Elberix.Connector.Database.WELTADOR10.Migrations.SqliteMigrations
{
    /// <inheritdoc />
    public partial class Initial : Migration
    {
    }
}
