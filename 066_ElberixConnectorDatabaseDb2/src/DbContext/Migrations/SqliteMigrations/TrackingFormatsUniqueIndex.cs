#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Elberix.Connector.Database.Db2.DbContext.Migrations.SqliteMigrations
{
    /// <inheritdoc />
    public partial class TrackingFormatsUniqueIndex : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The foreign key and index on Id1 must go before the column itself can be dropped.
            migrationBuilder.DropForeignKey(
                name: "FK_TrackingFormats_DatabaseListeners_Id1",
                table: "TrackingFormats");

            migrationBuilder.DropIndex(
                name: "IX_TrackingFormats_Id1",
                table: "TrackingFormats");

            // Any listener link stored in Id1 is lost here; existing rows keep only the renamed
            // settings Id.
            migrationBuilder.DropColumn(
                name: "Id1",
                table: "TrackingFormats");

            // The settings Id keeps its column, index and foreign key; the listener Id gets a column
            // of its own, filled from the settings Id, so each row points at the listener whose Id
            // equals its settings Id.
            migrationBuilder.AddColumn<int>(
                name: "DatabaseListenerId",
                table: "TrackingFormats",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.Sql("UPDATE TrackingFormats SET DatabaseListenerId = DatabaseConnectorsSettingsPropertyId");

            migrationBuilder.CreateIndex(
                name: "IX_TrackingFormats_DatabaseListenerId",
                table: "TrackingFormats",
                column: "DatabaseListenerId");

            // From here on, deleting a listener deletes its tracking formats.
            migrationBuilder.AddForeignKey(
                name: "FK_TrackingFormats_DatabaseListeners_DatabaseListenerId",
                table: "TrackingFormats",
                column: "DatabaseListenerId",
                principalTable: "DatabaseListeners",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
