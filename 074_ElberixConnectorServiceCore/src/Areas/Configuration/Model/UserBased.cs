/*
 * Authentication rule that applies when the request's flow user equals Username, ignoring case,
 * and the rule is enabled; FlowUser must not be null because Equals is called on it.
 */
using System.Text.Json;
using Elberix.Connector.Shared.Execution;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Model;

public class UserBased : CustomClientAuthenticationBase
{
    public string? Username { get; set; }

    public override bool IsApplicable(ExecutionRequestMessage request, JsonDocument? parametersOrNull = null)
    {
        return request.FlowUser!.Equals(Username, StringComparison.OrdinalIgnoreCase) && IsEnabled;
    }

    public override string Description => "Select authentication based on running Flow user";
}
