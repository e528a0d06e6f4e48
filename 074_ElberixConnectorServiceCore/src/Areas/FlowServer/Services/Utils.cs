/*
 * Logs in to a flow server and stores the returned session key on the given HttpClient, so later
 * requests through that client carry it. The password is sent as a JSON body and the user name as
 * an escaped query value; a null user becomes an empty value.
 */
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using FlowServerModel = Elberix.Connector.Service.Core.Areas.FlowServer.Model.FlowServer;

namespace Elberix.Connector.Service.Core.Areas.FlowServer.Services;

public class Utils
{
    public static async Task AuthorizeClient(FlowServerModel flowServer, HttpClient httpClient, CancellationToken cancellationToken)
    {
        var data = new StringContent(JsonSerializer.Serialize(new { FlowPassword = flowServer.Password }), Encoding.UTF8, "application/json");

        var loginResponse = await httpClient.PostAsync($"{flowServer.Url.TrimEnd('/')}/login?USER_NAME={Uri.EscapeDataString(flowServer.User ?? string.Empty)}&OPERATING_SYSTEM=5&DEVICE_NAME=1&DEVICE_ID=5&SLIM_LOGIN=true", data, cancellationToken);

        if (!loginResponse.IsSuccessStatusCode)
        {
            throw new Exception($"Failed to login to '{flowServer.Url}'");
        }

        var loginResult = await loginResponse.Content.ReadFromJsonAsync<FlowServerResponse<SharedSession>>(cancellationToken);

        // Every later call on this client sends the key in the SITTING_KEY header.
        httpClient.DefaultRequestHeaders.Add("SITTING_KEY", loginResult.Result.SittingKey.ToString());
    }
}
