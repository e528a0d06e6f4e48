/*
 * Fills in and submits the AD connector's create page in a freshly started host. It then checks
 * that the index page lists the saved configuration with its path, name and tag.
 */
using Bunit;
using Elberix.Connector.AD.Areas.Configuration.Pages;
using Elberix.Connector.AD.DbContext;
using Index = Elberix.Connector.AD.Areas.Configuration.Pages.Index;

public class ConfigurationPageTests
{
    [Fact]
    public async Task AConnectionConfiguredOnTheCreatePageIsListedWithItsTags()
    {
        await using var service = await ConnectorHost.Start<Elberix.Connector.AD.Startup, ADConnectorSqliteDbContext>();
        var page = service.Pages.Render<Create>();
        // Placeholders are matched exactly, including the trailing space and the doubled space.
        foreach (var (field, value) in new[] { ("Enter name of configuration", "corp"), ("Enter LDAP path", "LDAP://127.0.0.1:3890/dc=elberix,dc=test"),
            ("Enter domain name", "127.0.0.1:3890"), ("Enter user ", "cn=admin,dc=elberix,dc=test"), ("Enter  password for user", "secret") })
            page.Find($"input[placeholder='{field}']").Change(value);
        // The tag box is found as the only text input with no placeholder.
        page.Find("input[type=text]:not([placeholder])").Change("t1"); // the tags
        page.Find("form").Submit();
        page.WaitForAssertion(() => Assert.Contains("successfully saved", page.Markup), TimeSpan.FromSeconds(30));
        var index = service.Pages.Render<Index>();
        index.WaitForAssertion(() => Assert.Contains("LDAP://127.0.0.1:3890/dc=elberix,dc=test", index.Markup));
        Assert.Contains("corp", index.Markup);
        Assert.Contains("t1", index.FindAll("td").Select(cell => cell.TextContent.Trim()));
    }
}
