using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Npgsql;
using Elberix.Connector.Service.Core;
using Elberix.Connector.Service.Core.Areas.Management.Database.Model;
using Elberix.Connector.Service.Core.Areas.Management.Database.Services;

/// <summary>
/// Database management as its page calls it, from the program's own host, on the SQLite database a
/// started service made.
/// </summary>
public class DatabaseTests
{
    /// <summary>
    /// Points the local database at the service's connector.db and puts backups under the service
    /// folder. The host is handed back so the caller can dispose it.
    /// </summary>
    private static IDatabaseManagementService Management(ConnectorService service, out IHost host)
    {
        host = Infrastructure.CreateHostBuilder<Elberix.Connector.Service.Core.Private.Startup>(new[]
        {
            "--ConnectionStrings:LocalDb", $"Data Source={Path.Combine(service.Folder, "connector.db")}",
            "--ServiceInformation:DatabaseBackupPath", Path.Combine(service.Folder, "backups")
        }).Build();
        return host.Services.CreateScope().ServiceProvider.GetRequiredService<IDatabaseManagementService>();
    }

    [Fact]
    public async Task BackupOnSqliteIsAUsableCopy()
    {
        using var service = new ConnectorService();
        var backup = Management(service, out var host).GetBackupService();
        using (host)
        {
            // A backup named "test" produces exactly one file. Reading the admin user from it
            // shows the copy is a working database.
            await backup.BackupDatabaseAsync("test");
            var copy = Assert.Single(await backup.ListBackups());
            using var connection = new SqliteConnection($"Data Source={Path.Combine(backup.GetBackupPath(), copy.Name)}");
            connection.Open();
            Assert.Equal("admin", new SqliteCommand("SELECT UserName FROM AspNetUsers", connection).ExecuteScalar());
        }
    }

    [PostgresFact]
    public async Task MigratesSqliteToPostgres()
    {
        // PostgresFact supplies the server connection string, without a database name.
        var server = PostgresFactAttribute.Server;
        // A Flow server partner: its settings are JSON, whose braces the copied rows carry.
        await using var flowServer = FlowServerStandIn.Create(["--urls", "http://127.0.0.1:0"]);
        await flowServer.StartAsync();
        var state = flowServer.Services.GetRequiredService<FlowServerState>();
        using var service = new ConnectorService("--DefaultServers:DefaultServer:0:Url", flowServer.Urls.First(),
            "--DefaultServers:DefaultServer:0:User", "admin", "--DefaultServers:DefaultServer:0:Password", "admin");
        await ConnectorService.Eventually(() => Task.FromResult(state.RegistrationsOf(PartnerTests.ServiceId)), n => n >= 2);
        await Task.Delay(2000); // the second registration's partner update
        // A new guid in "N" form gives each run its own target database.
        var target = $"{server};Database=migrated_{Guid.NewGuid():N}";
        var migration = Management(service, out var host).GetMigrationService(new MigrationOptions { TargetDatabaseType = DatabaseType.Postgres, ConnectionString = target });
        using (host)
        {
            // Connection test, schema creation and data copy run in this order.
            Assert.True(await migration.TestConnectionAsync());
            await migration.InitializeDatabaseAsync();
            await migration.MigrateDatabaseAsync();
            await using var connection = new NpgsqlConnection(target);
            await connection.OpenAsync();
            Assert.Equal("admin", await new NpgsqlCommand("SELECT \"UserName\" FROM \"AspNetUsers\"", connection).ExecuteScalarAsync());
            Assert.Equal(1L, await new NpgsqlCommand("SELECT count(*) FROM \"AspNetUserClaims\"", connection).ExecuteScalarAsync());
            using var source = new SqliteConnection($"Data Source={Path.Combine(service.Folder, "connector.db")}");
            source.Open();
            // The partner's JSON settings must arrive byte for byte, braces included.
            Assert.Equal(new SqliteCommand("SELECT SerializedConfiguration FROM Partners", source).ExecuteScalar(),
                await new NpgsqlCommand("SELECT \"SerializedConfiguration\" FROM \"Partners\"", connection).ExecuteScalarAsync());
        }
    }
}
