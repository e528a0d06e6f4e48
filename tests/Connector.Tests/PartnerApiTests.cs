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
        var ids = new List<Guid>();
        foreach (var name in new[] { "first", "second" })
        {
            var request = new HttpRequestMessage(HttpMethod.Post, "/api/partner") { Content = JsonContent.Create(new { id = Guid.Empty, name }) };
            request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("admin:" + service.AdminPassword)));
            var response = await service.Client.SendAsync(request);
            Assert.Equal(HttpStatusCode.Created, response.StatusCode);
            ids.Add((await response.Content.ReadFromJsonAsync<JsonNode>())!["id"]!.GetValue<Guid>());
        }
        Assert.DoesNotContain(Guid.Empty, ids);
        Assert.NotEqual(ids[0], ids[1]);
    }
}
