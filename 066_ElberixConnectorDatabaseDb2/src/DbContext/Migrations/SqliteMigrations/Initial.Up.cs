/*
 * Creates the initial SQLite schema. The two parent tables are created first, settings and then
 * listeners, because the TrackingFormats table created after them holds foreign keys that
 * reference both. The step then indexes both foreign key columns of TrackingFormats. The columns,
 * nullability and delete rules match the entity configuration the context uses.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Elberix.Connector.Database.Sqlite;

#nullable disable

namespace Elberix.Connector.Database.Db2.DbContext.Migrations.SqliteMigrations
{
    /// <inheritdoc />
    [DbContext(typeof(DatabaseConnectorSqliteDbContext))]
    [Migration("20230905103410_Initial")]
    public partial class Initial : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The Sqlite:Autoincrement annotation makes Id an AUTOINCREMENT integer primary key,
            // so SQLite does not reuse the id of a deleted row.
            migrationBuilder.CreateTable(
                name: "DatabaseConnectorsSettingsProperties",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false).Annotation("Sqlite:Autoincrement", true),
                    ConnectorInstanceId = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_DatabaseConnectorsSettingsProperties", x => x.Id);
                });

            // Disabled is a bool stored as INTEGER (0 or 1), since SQLite has no boolean type.
            migrationBuilder.CreateTable(
                name: "DatabaseListeners",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false).Annotation("Sqlite:Autoincrement", true),
                    ConnectorInstanceId = table.Column<string>(type: "TEXT", nullable: false),
                    ConnectorInstanceName = table.Column<string>(type: "TEXT", nullable: false),
                    ConnectorInstanceType = table.Column<string>(type: "TEXT", nullable: false),
                    Disabled = table.Column<bool>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_DatabaseListeners", x => x.Id);
                });

            // This table must be created last, because both of its foreign keys point at the
            // tables created above.
            migrationBuilder.CreateTable(
                name: "TrackingFormats",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false).Annotation("Sqlite:Autoincrement", true),
                    DatabaseConnectorsSettingsPropertyId = table.Column<int>(type: "INTEGER", nullable: false),
                    Id1 = table.Column<int>(type: "INTEGER", nullable: true),
                    FormatType = table.Column<int>(type: "INTEGER", nullable: false),
                    FormatText = table.Column<string>(type: "TEXT", nullable: false),
                    Parameter = table.Column<string>(type: "TEXT", nullable: false),
                    ParameterValue = table.Column<string>(type: "TEXT", nullable: false),
                    Method = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_TrackingFormats", x => x.Id);
                    // With cascade, deleting a settings row deletes its format rows in the same
                    // statement. For example, deleting settings Id 3 removes every format row
                    // whose DatabaseConnectorsSettingsPropertyId is 3.
                    table.ForeignKey(
                        name: "FK_TrackingFormats_DatabaseConnectorsSettingsProperties_DatabaseConnectorsSettingsPropertyId",
                        column: x => x.DatabaseConnectorsSettingsPropertyId,
                        principalTable: "DatabaseConnectorsSettingsProperties",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // No onDelete is given, so the NoAction default applies. Id1 is nullable, so a
                    // format row may have no listener at all.
                    table.ForeignKey(
                        name: "FK_TrackingFormats_DatabaseListeners_Id1",
                        column: x => x.Id1,
                        principalTable: "DatabaseListeners",
                        principalColumn: "Id");
                });

            // Indexes on the foreign key columns let SQLite find the child rows quickly during
            // joins and when it checks or cascades deletes.
            migrationBuilder.CreateIndex(
                name: "IX_TrackingFormats_DatabaseConnectorsSettingsPropertyId",
                table: "TrackingFormats",
                column: "DatabaseConnectorsSettingsPropertyId");

            // Id1 gets its own index under a name derived from the column, matching the index that
            // the entity configuration declares.
            migrationBuilder.CreateIndex(
                name: "IX_TrackingFormats_Id1",
                table: "TrackingFormats",
                column: "Id1");
        }
    }
}
