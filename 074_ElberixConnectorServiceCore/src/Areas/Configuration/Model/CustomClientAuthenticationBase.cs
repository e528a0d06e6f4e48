/*
 * Abstract rule that picks a client authentication for an execution request; System.Text.Json
 * writes its subclasses with the discriminator "ClientType" or "UserBased". Only
 * ClientAuthenticationInternal is serialized, while ClientAuthentication lazily builds and caches
 * its shared form.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Elberix.Connector.Service.Core.Areas.Configuration.Authentication.Model;
using Elberix.Connector.Shared.Configuration.Model.Authentication;
using Elberix.Connector.Shared.Execution;
using NoAuthentication = Elberix.Connector.Service.Core.Areas.Configuration.Authentication.Model.NoAuthentication;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Model;

// ClientType is injected in the execution message by ElbeRix flow

[JsonDerivedType(typeof(ClientTypeBased), "ClientType")]
[JsonDerivedType(typeof(UserBased), "UserBased")]
public abstract class CustomClientAuthenticationBase
{
    [JsonIgnore]
    public IClientAuthentication ClientAuthentication
    {
        get
        {
            // With no internal settings it falls back to a NoAuthentication, stores it in the
            // field, and caches the result of ToShared until the internal settings change.
            if (clientAuthentication == null)
            {
                clientAuthenticationInternal ??= new NoAuthentication();
                clientAuthentication = clientAuthenticationInternal.ToShared();
            }

            return clientAuthentication;
        }
        // Setting this replaces only the cached shared value; ClientAuthenticationInternal, which
        // is what gets serialized, is left unchanged.
        set => clientAuthentication = value;
    }

    public string? Name { get; set; }

    private ClientAuthenticationBase? clientAuthenticationInternal;
    private IClientAuthentication? clientAuthentication;
    public ClientAuthenticationBase? ClientAuthenticationInternal { get => clientAuthenticationInternal; set
        {
            clientAuthenticationInternal = value;
            // Making sure it gets re-populated next time we need it
            clientAuthentication = null;
        } }
    public bool IsEnabled { get; set; } = true;
    public int Order { get; set; } = 1;
    /// <summary>
    /// The base rule never applies, and each subclass supplies its own test.
    /// </summary>
    public virtual bool IsApplicable(ExecutionRequestMessage request, JsonDocument? parametersOrNull = null)
    {
        return false;
    }

    public abstract string Description { get; }
}
