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
        // no tables from this schema and no data. Tables that depend on others are dropped first;
        // changing the order can make a drop fail while another table still refers to it.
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
            name: "FeatureFlagsPartnerSettings");

        migrationBuilder.DropTable(
            name: "HttpBaseUri");

        migrationBuilder.DropTable(
            name: "HttpEndpoint");

        migrationBuilder.DropTable(
            name: "PartnerAuthorization");

        migrationBuilder.DropTable(
            name: "PartnerConfigurationAuthorization");

        migrationBuilder.DropTable(
            name: "PartnerSpecificSettings");

        migrationBuilder.DropTable(
            name: "PartnerSpecificSettingsAllowedValues");

        migrationBuilder.DropTable(
            name: "PartnerTag");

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

        // From here on the tables are the ones the earlier drops depend on, so these drops must
        // stay below them.
        migrationBuilder.DropTable(
            name: "Configurations");

        migrationBuilder.DropTable(
            name: "AspNetRoles");

        migrationBuilder.DropTable(
            name: "AspNetUsers");

        migrationBuilder.DropTable(
            name: "FeatureFlags");

        migrationBuilder.DropTable(
            name: "PartnerIntegration");

        // Partners is dropped last, after every partner-related table above it is gone, including
        // PartnerIntegration.
        migrationBuilder.DropTable(
            name: "Partners");
    }
}
