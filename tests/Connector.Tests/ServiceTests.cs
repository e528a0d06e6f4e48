/*
 * Starts the connector service and checks sign-in, both database kinds, and the queue and health
 * endpoints. LogIn fetches the login page, takes the antiforgery token from its hidden field, and
 * posts it with the admin name and a password. A wrong password gets the error text back, while
 * the right one answers with a redirect and an Identity cookie. The sign-in is repeated on
 * PostgreSQL when a server is configured. The last test lists the four queues over OData with
 * Basic auth and reads the detailed health check.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;

public class ServiceTests
{
    private static async Task<HttpResponseMessage> LogIn(HttpClient client, string password)
    {
        var page = await client.GetStringAsync("/Identity/Account/Login");
        // The pattern relies on the rendered input having its attributes in the order name, type,
        // value. The token has to go back with the post for the form to be accepted.
        var token = Regex.Match(page, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
        return await client.PostAsync("/Identity/Account/Login", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["UserName"] = "admin", ["Password"] = password, ["__RequestVerificationToken"] = token
        }));
    }

    [Fact]
    public async Task StartsOnSqliteWithAnAdminWhoSignsInAndAWrongPasswordIsRefused()
    {
        using var service = new ConnectorService();
        Assert.True(File.Exists(Path.Combine(service.Folder, "connector.db")));

        // A wrong password leaves the user on the login page, and that page's text carries the
        // error.
        using var wrong = await LogIn(service.Client, service.AdminPassword + "x");
        Assert.Contains("Wrong user name or password", await wrong.Content.ReadAsStringAsync());

        // Redirects are turned off so the 302 of a successful login and its Set-Cookie header are
        // seen, instead of the page the redirect leads to.
        using var handler = new HttpClientHandler { AllowAutoRedirect = false };
        using var browser = new HttpClient(handler) { BaseAddress = service.Client.BaseAddress };
        using var right = await LogIn(browser, service.AdminPassword);
        Assert.Equal(HttpStatusCode.Redirect, right.StatusCode);
        Assert.Contains(right.Headers.GetValues("Set-Cookie"), c => c.StartsWith(".AspNetCore.Identity.Application="));
    }

    [PostgresFact]
    public async Task StartsOnPostgres()
    {
        var server = PostgresFactAttribute.Server;
        // The database name ends in a fresh Guid in N format (32 hex digits, no dashes), so each
        // run gets its own database on the shared server.
        using var service = new ConnectorService("--DbKind", "postgres", "--ConnectionStrings:LocalDb", $"{server};Database=connector_{Guid.NewGuid():N}");
        using var handler = new HttpClientHandler { AllowAutoRedirect = false };
        using var browser = new HttpClient(handler) { BaseAddress = service.Client.BaseAddress };
        Assert.Equal(HttpStatusCode.Redirect, (await LogIn(browser, service.AdminPassword)).StatusCode);
    }

    [Fact]
    public async Task QueueSetAndHealthChecksAnswer()
    {
        using var service = new ConnectorService();
        var odata = new HttpRequestMessage(HttpMethod.Get, "/api/queue/odata/QueueSet?$select=Name");
        odata.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("admin:" + service.AdminPassword)));
        var queues = await (await service.Client.SendAsync(odata)).Content.ReadAsStringAsync();
        // Each of the four queue names must appear in the $select=Name result.
        foreach (var name in new[] { "Execution", "Configuration", "Miscellaneous", "Relay" })
            Assert.Contains($"\"Name\":\"{name}\"", queues);

        var refused = new HttpRequestMessage(HttpMethod.Get, "/api/queue/odata/QueueSet");
        refused.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("admin:wrong")));
        // Basic credentials with the wrong password must get 401 rather than the queue list.
        Assert.Equal(HttpStatusCode.Unauthorized, (await service.Client.SendAsync(refused)).StatusCode);

        // The detailed health check is fetched without credentials, and its body must have the
        // relay queue's check as a JSON object key.
        var detailed = await (await service.Client.GetAsync("/hc-detailed")).Content.ReadAsStringAsync();
        Assert.Contains("\"RelayQueueServiceHealthCheck\":{", detailed);
    }
}

/// <summary>
/// A test that needs a PostgreSQL server: CONNECTOR_TEST_POSTGRES holds its connection string (.ci/run
/// starts one on 127.0.0.1); without it the test is reported as skipped.
/// </summary>
public sealed class PostgresFactAttribute : FactAttribute
{
    /// <summary>
    /// Read from the environment each time it is used; it is null when the variable is not set.
    /// </summary>
    public static string Server => Environment.GetEnvironmentVariable("CONNECTOR_TEST_POSTGRES");

    public PostgresFactAttribute()
    {
        // Only a missing variable causes a skip; a variable that is set lets the test run.
        if (Server == null)
            Skip = "CONNECTOR_TEST_POSTGRES is not set";
    }
}
