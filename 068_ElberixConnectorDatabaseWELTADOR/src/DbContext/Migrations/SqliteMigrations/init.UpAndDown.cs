/*
 * Creates the SQLite table that stores the connector's settings, search, owner-lookup and logging
 * flags as one row per settings record. Up and Down are exact inverses. EF Core links this
 * migration to DatabaseConnectorSqliteDbContext through the attributes and applies or reverts it
 * by its migration id.
 */
using Microsoft.EntityFrameworkCore;
#nullable disable

namespace Elberix.Connector.Database.WELTADOR9.DbContext.Migrations.SqliteMigrations
{
    /// <inheritdoc />
    [global::Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(DatabaseConnectorSqliteDbContext))]
    [global::Microsoft.EntityFrameworkCore.Migrations.Migration("20240416084206_init")]
    public partial class init : global::Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        /// <inheritdoc />
        protected override void Up(global::Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            // SQLite has no boolean type, so each bool column is stored as INTEGER 0 or 1. Every
            // column except OwnerConfiguration is non-nullable, so every inserted row carries a
            // concrete value for each flag and year. An entity left at its defaults is saved as 0
            // for its flags and years. OwnerConfiguration is the only nullable column and may stay
            // NULL.
            migrationBuilder.CreateTable(
                name: "DbConnectorSettings",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    SettingsUseGetResultSet = table.Column<bool>(type: "INTEGER", nullable: false),
                    SettingsUseDefaultMin = table.Column<bool>(type: "INTEGER", nullable: false),
                    SettingsDefaultMinYear = table.Column<int>(type: "INTEGER", nullable: false),
                    SettingsUseDefaultMax = table.Column<bool>(type: "INTEGER", nullable: false),
                    SettingsDefaultMaxYear = table.Column<int>(type: "INTEGER", nullable: false),
                    SettingsCaseSensitive = table.Column<bool>(type: "INTEGER", nullable: false),
                    SettingsUseStartOfValueWildcard = table.Column<bool>(type: "INTEGER", nullable: false),
                    SettingsIncludeNonSearchable = table.Column<bool>(type: "INTEGER", nullable: false),
                    SettingsReverseSearchDirection = table.Column<bool>(type: "INTEGER", nullable: false),
                    SettingsThrowWhenTooManyHits = table.Column<bool>(type: "INTEGER", nullable: false),
                    SettingsIgnoreRejectedWithFilter = table.Column<bool>(type: "INTEGER", nullable: false),
                    OwnerConfiguration = table.Column<string>(type: "TEXT", nullable: true),
                    OwnerCaseSensitive = table.Column<bool>(type: "INTEGER", nullable: false),
                    OwnerOnlyFirstHit = table.Column<bool>(type: "INTEGER", nullable: false),
                    OwnerThrowWhenTooManyHits = table.Column<bool>(type: "INTEGER", nullable: false),
                    OwnerExactMatch = table.Column<bool>(type: "INTEGER", nullable: false),
                    LoggingInformation = table.Column<bool>(type: "INTEGER", nullable: false),
                    LoggingWarnings = table.Column<bool>(type: "INTEGER", nullable: false),
                    LoggingErrors = table.Column<bool>(type: "INTEGER", nullable: false),
                    LoggingScripts = table.Column<bool>(type: "INTEGER", nullable: false),
                    LoggingDebug = table.Column<bool>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    // Id is the sole key. Because of the Sqlite:Autoincrement annotation, SQLite
                    // declares it AUTOINCREMENT, so new rows get ids above any id used before and
                    // deleted ids are not handed out again.
                    table.PrimaryKey("PK_DbConnectorSettings", x => x.Id);
                });
        }

        /// <inheritdoc />
        protected override void Down(global::Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            // Reverting drops the table together with every stored settings row. Nothing is copied
            // elsewhere first, so a rollback loses that data.
            migrationBuilder.DropTable(
                name: "DbConnectorSettings");
        }
    }
}
