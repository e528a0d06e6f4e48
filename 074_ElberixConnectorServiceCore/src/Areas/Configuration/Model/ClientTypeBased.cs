/*
 * Authentication rule that applies when the request's clientType parameter equals ClientType,
 * ignoring case, and the rule is enabled.
 */
using System.Text.Json;
using Elberix.Connector.Shared.Execution;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Model;

public class ClientTypeBased: CustomClientAuthenticationBase
{
    public string? ClientType { get; set; }

    public override bool IsApplicable(ExecutionRequestMessage request, JsonDocument? parametersOrNull = null)
    {
        // Uses the parsed parameters if the caller passes them; otherwise it parses
        // request.Parameters before the try, so a parse error is not turned into false.
        var jsonDocument = parametersOrNull ?? JsonDocument.Parse(request.Parameters!);
        try
        {
            // A missing clientType property or a non-string value throws and yields false;
            // "DESKTOP" matches ClientType "desktop" and returns IsEnabled.
            var clientType = jsonDocument.RootElement.GetProperty("clientType").GetString();
            return clientType is not null && clientType.Equals(ClientType, StringComparison.OrdinalIgnoreCase) ? IsEnabled: false;
        }
        catch
        {
            return false;
        }
    }

    public override string Description => "Select authentication based on which client is running the workflow";
}
