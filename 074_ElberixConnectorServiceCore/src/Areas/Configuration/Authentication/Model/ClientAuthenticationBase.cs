/*
 * Defines the API-facing authentication models and converts each of them to and from the shared
 * domain types. ClientAuthenticationBase is serialized polymorphically: the JsonDerivedType
 * attributes let System.Text.Json write and read a type discriminator for each subclass. Every
 * subclass implements ToShared to build the matching shared object and offers a static FromShared
 * for the reverse direction. Callers pick the FromShared overload by the shared type. Passwords,
 * client ids and client secrets are held as ProtectedValue, while URLs, scope and user names stay
 * plain strings.
 */
using Elberix.Connector.Service.Core.Areas.Configuration.Util;
using Elberix.Connector.Shared.Configuration.Model.Authentication;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Authentication.Model;

using System.Text.Json.Serialization;

/// <summary>
/// These strings are the discriminator values in JSON. A payload tagged "Basic" deserializes to
/// BasicAuthentication, and serializing a BasicAuthentication through the base type writes that
/// tag. Renaming a tag stops JSON that was written with the old tag from being read.
/// </summary>
[JsonDerivedType(typeof(NoAuthentication), "None")]
[JsonDerivedType(typeof(BasicAuthentication), "Basic")]
[JsonDerivedType(typeof(OAuth2PasswordAuthentication), "OAuth2PasswordCredentials")]
[JsonDerivedType(typeof(OAuth2AuthorizationCodeAuthentication), "OAuth2AuthorizationCode")]
[JsonDerivedType(typeof(OAuth2ClientCredentialsAuthentication), "OAuth2ClientCredentials")]
[JsonDerivedType(typeof(OpenIdAuthentication), "OpenId")]
public abstract class ClientAuthenticationBase
{
    public Guid Id { get; set; }
    /// <summary>
    /// Each subclass returns a new shared object whose type name can differ from the model's; for
    /// example, OAuth2PasswordAuthentication maps to PasswordCredentials.
    /// </summary>
    public abstract IClientAuthentication ToShared();
}

public class NoAuthentication : ClientAuthenticationBase
{
    public override IClientAuthentication ToShared()
    {
        return new Elberix.Connector.Shared.Configuration.Model.Authentication.NoAuthentication();
    }

    /// <summary>
    /// The argument is not read, and a fresh instance is returned.
    /// </summary>
    public static NoAuthentication FromShared(Elberix.Connector.Shared.Configuration.Model.Authentication.NoAuthentication domainObject)
    {
        return new NoAuthentication();
    }
}

public class BasicAuthentication : ClientAuthenticationBase
{
    public string Username { get; set; }

    public ProtectedValue Password { get; set; }

    public override IClientAuthentication ToShared()
    {
        return new Elberix.Connector.Shared.Configuration.Model.Authentication.BasicAuthentication {Id = Id, Password = Password, Username = Username};
    }

    public static BasicAuthentication FromShared(Elberix.Connector.Shared.Configuration.Model.Authentication.BasicAuthentication domainObject)
    {
        // An empty Id is replaced by a new Guid, so an entry created without one gets its own
        // identity. Because of this, two calls on the same input with Guid.Empty give two
        // different Ids, while any non-empty Id is kept as it is.
        return new BasicAuthentication {Id = domainObject.Id == Guid.Empty ? Guid.NewGuid() : domainObject.Id, Password = domainObject.Password, Username = domainObject.Username};
    }
}

public class OAuth2PasswordAuthentication : ClientAuthenticationBase
{
    public string Username { get; set; }

    public ProtectedValue Password { get; set; }

    public string AccessTokenUrl { get; set; }

    public ProtectedValue ClientId { get; set; }

    public ProtectedValue ClientSecret { get; set; }

    public string? Scope { get; set; }

    /// <summary>
    /// Builds the PasswordCredentials that the token service posts to AccessTokenUrl for a password
    /// grant.
    /// </summary>
    public override IClientAuthentication ToShared()
    {
        var result = new PasswordCredentials();
        result.Id = Id;
        result.Password = Password;
        result.Username = Username;
        result.ClientId = ClientId;
        result.ClientSecret = ClientSecret;
        result.Scope = Scope;
        result.AccessTokenUrl = AccessTokenUrl;

        return result;
    }

    /// <summary>
    /// Uses the same empty-Id rule as BasicAuthentication.FromShared, and copies every other field
    /// one to one.
    /// </summary>
    public static OAuth2PasswordAuthentication FromShared(PasswordCredentials domainObject)
    {
        return new OAuth2PasswordAuthentication
        {
            Id = domainObject.Id == Guid.Empty ? Guid.NewGuid() : domainObject.Id, ClientId = domainObject.ClientId, AccessTokenUrl = domainObject.AccessTokenUrl,
            ClientSecret = domainObject.ClientSecret, Password = domainObject.Password, Scope = domainObject.Scope, Username = domainObject.Username
        };
    }
}

public class OAuth2AuthorizationCodeAuthentication : ClientAuthenticationBase
{
    public ProtectedValue ClientId { get; set; }

    public ProtectedValue ClientSecret { get; set; }

    public string? Scope { get; set; }

    public string AccessTokenUrl { get; set; }

    /// <summary>
    /// This property is named AuthTokenUrl here but maps to AuthUrl on the shared
    /// AuthorizationCode, so ToShared and FromShared must keep that pairing.
    /// </summary>
    public string AuthTokenUrl { get; set; }

    /// <summary>
    /// Optional and passed through unchanged in both directions.
    /// </summary>
    public string? ExtraQueryParams { get; set; }
    
    public override IClientAuthentication ToShared()
    {
        var result = new AuthorizationCode();
        result.Id = Id;
        result.ClientId = ClientId;
        result.ClientSecret = ClientSecret;
        result.Scope = Scope;
        result.AuthUrl = AuthTokenUrl;
        result.AccessTokenUrl = AccessTokenUrl;
        result.ExtraQueryParams = ExtraQueryParams;

        return result;
    }

    public static OAuth2AuthorizationCodeAuthentication FromShared(AuthorizationCode domainObject)
    {
        return new OAuth2AuthorizationCodeAuthentication
        {
            Id = domainObject.Id == Guid.Empty ? Guid.NewGuid() : domainObject.Id, ClientId = domainObject.ClientId, ClientSecret = domainObject.ClientSecret,
            Scope = domainObject.Scope, AccessTokenUrl = domainObject.AccessTokenUrl, AuthTokenUrl = domainObject.AuthUrl, ExtraQueryParams = domainObject.ExtraQueryParams
        };
    }
}

public class OAuth2ClientCredentialsAuthentication : ClientAuthenticationBase
{
    public ProtectedValue ClientId { get; set; }

    public ProtectedValue ClientSecret { get; set; }

    public string? Scope { get; set; }

    public string AccessTokenUrl { get; set; }

    public string? ExtraQueryParams { get; set; }
    
    /// <summary>
    /// Produces the ClientCredentials that the token service turns into a form post for a client
    /// credentials grant.
    /// </summary>
    public override IClientAuthentication ToShared()
    {
        var result = new ClientCredentials();
        result.Id = Id;
        result.ClientId = ClientId;
        result.ClientSecret = ClientSecret;
        result.Scope = Scope;
        result.AccessTokenUrl = AccessTokenUrl;
        result.ExtraQueryParams = ExtraQueryParams;

        return result;
    }

    public static OAuth2ClientCredentialsAuthentication FromShared(ClientCredentials domainObject)
    {
        return new OAuth2ClientCredentialsAuthentication
        {
            Id = domainObject.Id == Guid.Empty ? Guid.NewGuid() : domainObject.Id, ClientId = domainObject.ClientId, ClientSecret = domainObject.ClientSecret,
            Scope = domainObject.Scope, AccessTokenUrl = domainObject.AccessTokenUrl, ExtraQueryParams = domainObject.ExtraQueryParams
        };
    }
}

public class OpenIdAuthentication : ClientAuthenticationBase
{
    public override IClientAuthentication ToShared()
    {
        return new Elberix.Connector.Shared.Configuration.Model.Authentication.OpenIdAuthentication {Id = Id};
    }

    /// <summary>
    /// Keeps the incoming Id as it is, including Guid.Empty, whereas the FromShared methods above
    /// replace an empty Id.
    /// </summary>
    public static OpenIdAuthentication FromShared(Elberix.Connector.Shared.Configuration.Model.Authentication.OpenIdAuthentication domainObject)
    {
        return new OpenIdAuthentication {Id = domainObject.Id};
    }
}
