/*
 * Drives the WELTADOR10 connector's configuration pages in a started ConnectorHost on SQLite.
 * CreatedOnItsPage fills the Create page's inputs by placeholder, submits the form, waits until
 * the repository holds a configuration, and returns that single one. The first test checks the
 * stored instance, that the password column holds no plain text while the model reads it back
 * plain, and that the statistics count one configuration row. It then pings with the OpenID option
 * on. The second test first submits only a name and expects the server error toast, then pings
 * with the OpenID option unset.
 */
using Bunit;
using Elberix.Connector.Database.WELTADOR10.Areas.Configuration.Model;
using Elberix.Connector.Database.WELTADOR10.Areas.Configuration.Pages;
using Elberix.Connector.Database.WELTADOR10.DbContext;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Management.Database.Services;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;

public class Weltador10Tests
{
    /// <summary>Fills in and submits the create page, then reads back the configuration it stored.</summary>
    private static async Task<WELTADOR10DatabaseConnectorConfiguration> CreatedOnItsPage(ConnectorHost service)
    {
        // The repository is taken before rendering so the wait below can poll it.
        var repository = service.Get<IConfigurationRepository<WELTADOR10DatabaseConnectorConfiguration>>();
        var page = service.Pages.Render<Create>();
        // The inputs are found by their placeholder text. The value typed into the Server field is
        // the one later read back as Instance.
        foreach (var (field, value) in new[] { ("Name", "erp"), ("Server", "http://127.0.0.1:1/"), ("Global User ID", "ifsapp"), ("Global Password", "secret") })
            page.Find($"input[placeholder='{field}']").Change(value);
        page.Find("form").Submit();
        // Storing can finish after Submit returns, so the count is polled before the
        // configurations are read.
        await ConnectorHost.Until(async () => (await repository.GetAllConfigurationsAsync(default)).Count > 0);
        // A second stored configuration would make Single fail here.
        return (await repository.GetAllConfigurationsAsync(default)).Single();
    }

    [Fact]
    public async Task AnInstanceConfiguredOnItsPageIsPingedByTheValidator()
    {
        await using var service = await ConnectorHost.Start<Elberix.Connector.Database.WELTADOR10.Startup, DatabaseConnectorSqliteDbContext>();
        var configuration = await CreatedOnItsPage(service);
        Assert.Equal("http://127.0.0.1:1/", configuration.Instance);

        // The password is stored protected ([Encrypted]) and read back plain.
        Assert.Equal("secret", configuration.Password);
        using (var connection = new SqliteConnection($"Data Source={Path.Combine(service.Folder, "connector.db")}"))
        {
            connection.Open();
            // Reading the raw column bypasses the repository, so it sees the stored form of the
            // password rather than the value the model decrypts.
            Assert.DoesNotContain("secret", (string)new SqliteCommand("SELECT Password FROM Configurations", connection).ExecuteScalar());
        }
        // The database page's record counts.
        using (var scope = service.Host.Services.CreateScope())
            Assert.Contains(await scope.ServiceProvider.GetRequiredService<IDatabaseStatisticsService>().GetDatabaseStatisticsAsync(default),
                statistic => statistic.TableName == "\"Configurations\"" && statistic.RecordCount == 1);

        configuration.UseOpenIdLogin = "Yes";
        // The lambda lets ValidatorPingsTheInstance replace the configuration's Instance with a
        // value of its choosing before the ping.
        await service.ValidatorPingsTheInstance(configuration, instance => configuration.Instance = instance);
    }

    [Fact]
    public async Task AFailedCreateShowsItsErrorAndAnUnsetOpenIdOptionIsTakenAsNo()
    {
        await using var service = await ConnectorHost.Start<Elberix.Connector.Database.WELTADOR10.Startup, DatabaseConnectorSqliteDbContext>();
        var failed = service.Pages.Render<Create>();
        failed.Find("input[placeholder='Name']").Change("erp");
        failed.Find("form").Submit();
        // Only Name is filled, so the server field is empty. The error is awaited in the toast for
        // up to 30 seconds.
        failed.WaitForAssertion(() => Assert.Contains("Database Server cannot be empty", failed.Find(".e-toast-content").TextContent), TimeSpan.FromSeconds(30));

        // The same host is reused, so the failed create must have stored nothing, or Single inside
        // CreatedOnItsPage would fail.
        var configuration = await CreatedOnItsPage(service);
        // A null UseOpenIdLogin is the unset case the validator has to accept.
        configuration.UseOpenIdLogin = null;
        configuration.RunAsFlowUser = "Yes";
        await service.ValidatorPingsTheInstance(configuration, instance => configuration.Instance = instance);
    }
}
