using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore;

#nullable disable

namespace Elberix.Connector.Database.Db2.DbContext.Migrations.SqliteMigrations;

public partial class Initial : Microsoft.EntityFrameworkCore.Migrations.Migration
{
    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Down reverses this migration by dropping every table it created, so rolling back leaves
        // no tables from this schema and no data. TrackingFormats refers to the other two, so it is
        // dropped first; changing the order can make a drop fail while another table still refers
        // to it.
        migrationBuilder.DropTable(
            name: "TrackingFormats");

        migrationBuilder.DropTable(
            name: "DatabaseListeners");

        migrationBuilder.DropTable(
            name: "DatabaseConnectorsSettingsProperties");
    }
}
