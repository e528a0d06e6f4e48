/*
 * Posts a partner whose id is Guid.Empty to the partner API, signed in with HTTP Basic as the
 * admin. It expects 201 Created and a non-empty id in the JSON body of the answer.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json.Nodes;

/// <summary>
/// Partners made through the service's partner API (api/partner, HTTP Basic, an admin).
/// </summary>
public class PartnerApiTests
{
    [Fact]
    public async Task AnEmptyIdGetsANewOne()
    {
        using var service = new ConnectorService();
        var request = new HttpRequestMessage(HttpMethod.Post, "/api/partner") { Content = JsonContent.Create(new { id = Guid.Empty, name = "first" }) };
        // The Basic credential is the base64 of the UTF-8 bytes of "admin:" followed by the
        // password the started service reports.
        request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("admin:" + service.AdminPassword)));
        var response = await service.Client.SendAsync(request);
        Assert.Equal(HttpStatusCode.Created, response.StatusCode);
        Assert.NotEqual(Guid.Empty, (await response.Content.ReadFromJsonAsync<JsonNode>())!["id"]!.GetValue<Guid>());
    }
}
