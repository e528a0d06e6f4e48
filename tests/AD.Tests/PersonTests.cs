/*
 * Exports the persons of the source configuration as a file and imports that file into the target
 * configuration. It then asks the connector whether one of them now exists there.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Text;

[Collection("directory")]
public class PersonTests(AdDirectory directory)
{
    [Fact]
    public async Task PersonsAreExportedToAFileAndImportedIntoAnotherOU()
    {
        // Both person endpoints take basic authentication as admin with the service's admin
        // password.
        var signIn = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("admin:" + directory.Service.AdminPassword)));
        var export = new HttpRequestMessage(HttpMethod.Post, "/api/persons/source/export") { Headers = { Authorization = signIn } };
        var file = await (await directory.Service.Client.SendAsync(export)).Content.ReadAsStringAsync();
        Assert.Contains("\"asmith\";\"Alice\"", file);
        Assert.Contains("\"bjones\";\"Bob\"", file);

        var import = new HttpRequestMessage(HttpMethod.Post, "/api/persons/target/import?container=Imported") { Headers = { Authorization = signIn }, Content = new StringContent(file) };
        var imported = await directory.Service.Client.SendAsync(import);
        // The answer is the count: two, for the two persons checked in the export.
        Assert.Equal("2", await imported.Content.ReadAsStringAsync());
        var (status, body) = await directory.Post("UserMethods", "UserExists", "\"input\":{\"Username\":\"bjones\"}", "target");
        Assert.True(status == HttpStatusCode.OK && (bool)body!["Results"]!, body?.ToJsonString());
    }
}
