using System.ComponentModel.DataAnnotations.Schema;
using Elberix.Connector.Service.Core.Areas.Configuration.DBModel;
using Elberix.Connector.Shared.Configuration.Model.Authentication;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Authentication.DBModel;

/// <summary>
///  Represents the OAuth2 AuthorizationCode Flow authentication configuration in the helper database.
/// </summary>
public class OAuth2AuthorizationCodeAuthentication<T, TU, TMode> : ClientAuthentication<T, TU, TMode>
  where T : ConnectorConfigurationBase<TU>
  where TU : Elberix.Connector.Shared.Configuration.Model.ConnectorConfigurationBase, new()
{
  /// <summary>
  ///  URL of the resource owner to authorize using the client.
  /// </summary>
  public string? AuthUrl { get; set; }

  /// <summary>
  ///  URL of the authorization server to obtain an access token.
  /// </summary>
  public string? AccessTokenUrl { get; set; }

  /// <summary>
  ///  Client ID
  /// </summary>
  [Encrypted]
  public string? ClientId { get; set; }

  /// <summary>
  ///  Client Secret
  /// </summary>
  [Encrypted]
  public string? ClientSecret { get; set; }

  /// <summary>
  ///  Requested scope
  /// </summary>
  public string? Scope { get; set; }

  /// <summary>
  ///  Extra query parameters to be added when authorizing
  /// </summary>
  public string? ExtraQueryParams { get; set; }

  /// <summary>
  ///  Converts automapper class to domain class.
  /// </summary>
  /// <returns>Instance of domain class.</returns>
  public AuthorizationCode ToDomain()
  {
    // Every field is copied as stored, so ClientId and ClientSecret reach the domain object
    // exactly as this entity holds them; no encryption or decryption happens here. A property
    // added to this class must also be added here and in FromDomain, or it is dropped on the round
    // trip.
    return new AuthorizationCode
    {
      // OAuth2Authentication properties
      Id = Id,
      ParentId = ParentId,

      AuthUrl = AuthUrl,
      AccessTokenUrl = AccessTokenUrl,
      ClientId = ClientId,
      ClientSecret = ClientSecret,
      Scope = Scope,
      ExtraQueryParams = ExtraQueryParams
    };
  }

  /// <summary>
  ///  Initializes a new instance from the domain class.
  /// </summary>
  /// <param name="domainObject">Domain class.</param>
  /// <param name="parent">Parent configuration object.</param>
  /// <returns>Instance of automapper class.</returns>
  public static OAuth2AuthorizationCodeAuthentication<T, TU, TMode> FromDomain(AuthorizationCode domainObject, T parent)
  {
    // Parent is set from the argument alongside ParentId so the navigation and the key both point
    // at the same configuration; the domain object carries only ParentId, never the parent itself.
    return new OAuth2AuthorizationCodeAuthentication<T, TU, TMode>
    {
      // Key
      Id = domainObject.Id,
      ParentId = domainObject.ParentId,

      // Navigational properties
      Parent = parent,

      // Own, scalar properties
      Scope = domainObject.Scope,
      AuthUrl = domainObject.AuthUrl,
      
      AccessTokenUrl = domainObject.AccessTokenUrl,
      ClientId = domainObject.ClientId,
      ClientSecret = domainObject.ClientSecret,
      ExtraQueryParams = domainObject.ExtraQueryParams
    };
  }

  /// <inheritdoc />
  public override IClientAuthentication ToDomainAuthentication()
  {
    // Lets callers holding the base ClientAuthentication get the matching AuthorizationCode
    // without knowing the concrete flow type.
    return ToDomain();
  }
}
