/*
 * Creates a WELTADOR9 database connector configuration on its Create page in a started
 * ConnectorHost and waits until it is stored. It checks that the page reports the save and that
 * the Index page lists the server address. Finally the validator pings the instance with
 * RunAsFlowUser set.
 */
using Bunit;
using Elberix.Connector.Database.WELTADOR9.Areas.Configuration.Model;
using Elberix.Connector.Database.WELTADOR9.Areas.Configuration.Pages;
using Elberix.Connector.Database.WELTADOR9.DbContext;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;

public class Weltador9Tests
{
    [Fact]
    public async Task AnInstanceConfiguredOnItsPageIsPingedByTheValidator()
    {
        await using var service = await ConnectorHost.Start<Elberix.Connector.Database.WELTADOR9.Startup, DatabaseConnectorSqliteDbContext>();
        var repository = service.Get<IConfigurationRepository<WELTADOR9DatabaseConnectorConfiguration>>();
        var page = service.Pages.Render<Create>();
        foreach (var (field, value) in new[] { ("Name", "erp"), ("Server", "http://127.0.0.1:1/"), ("User", "ifsapp"), ("Password", "secret") })
            page.Find($"input[placeholder='{field}']").Change(value);
        page.Find("form").Submit();
        // The configuration is stored some time after submit, so the count is polled; Single then
        // requires exactly one stored configuration.
        await ConnectorHost.Until(async () => (await repository.GetAllConfigurationsAsync(default)).Count > 0);
        var configuration = (await repository.GetAllConfigurationsAsync(default)).Single();
        // The success text can appear after the row is stored, so it is awaited on the page rather
        // than read at once.
        page.WaitForAssertion(() => Assert.Contains("successfully saved", page.Markup));
        var list = service.Pages.Render<Elberix.Connector.Database.WELTADOR9.Areas.Configuration.Pages.Index>();
        // The list page is rendered after the save and must show the server value entered on the
        // form.
        list.WaitForAssertion(() => Assert.Contains("http://127.0.0.1:1/", list.Markup));

        configuration.RunAsFlowUser = "Yes";
        await service.ValidatorPingsTheInstance(configuration, instance => configuration.Instance = instance);
    }
}
