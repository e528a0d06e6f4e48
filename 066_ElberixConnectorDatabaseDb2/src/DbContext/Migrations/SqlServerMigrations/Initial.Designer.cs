#nullable disable
using Elberix.Connector.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Elberix.Connector.Database.Db2.DbContext;

namespace Elberix.Connector.Database.Db2.DbContext.Migrations.SqlServerMigrations
{
    public partial class Initial : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "AdvancedConfigurationDb");

            migrationBuilder.DropTable(
                name: "AspNetRoleClaims");

            migrationBuilder.DropTable(
                name: "AspNetUserClaims");

            migrationBuilder.DropTable(
                name: "AspNetUserLogins");

            migrationBuilder.DropTable(
                name: "AspNetUserRoles");

            migrationBuilder.DropTable(
                name: "AspNetUserTokens");

            migrationBuilder.DropTable(
                name: "CacheRefreshes");

            migrationBuilder.DropTable(
                name: "DataProtectionKeys");

            migrationBuilder.DropTable(
                name: "FeatureFlagPartnerSettings");

            migrationBuilder.DropTable(
                name: "PartnerSpecificSettings");

            migrationBuilder.DropTable(
                name: "PartnerSpecificSettingsAllowedValues");

            migrationBuilder.DropTable(
                name: "QueueEventLog");

            migrationBuilder.DropTable(
                name: "QueueMonitoringSettings");

            migrationBuilder.DropTable(
                name: "QueueRuntimeSettings");

            migrationBuilder.DropTable(
                name: "ServiceScalingSettings");

            migrationBuilder.DropTable(
                name: "Workflows");

            migrationBuilder.DropTable(
                name: "Configurations");

            migrationBuilder.DropTable(
                name: "AspNetRoles");

            migrationBuilder.DropTable(
                name: "AspNetUsers");

            migrationBuilder.DropTable(
                name: "FeatureFlags");

            migrationBuilder.DropTable(
                name: "Partners");
        }
    }
}
