using System.ComponentModel.DataAnnotations.Schema;
using Elberix.Connector.Service.Core.Areas.Configuration.DBModel;
using Elberix.Connector.Shared.Configuration.Model.Authentication;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Authentication.DBModel;

/// <summary>
///  Represents the OAuth2 ClientCredentials Flow authentication configuration in the helper database.
/// </summary>
public class OAuth2ClientCredentialsAuthentication<T, TU, TMode> : ClientAuthentication<T, TU, TMode>
  where T : ConnectorConfigurationBase<TU>
  where TU : Elberix.Connector.Shared.Configuration.Model.ConnectorConfigurationBase, new()
{
  /// <summary>
  ///  URL of the authorization server to obtain an access token.
  /// </summary>
  public string? AccessTokenUrl { get; set; }

  /// <summary>
  ///  Client ID.
  /// </summary>
  [Encrypted]
  public string? ClientId { get; set; }

  /// <summary>
  ///  Client Secret.
  /// </summary>
  [Encrypted]
  public string? ClientSecret { get; set; }

  /// <summary>
  /// Requested scope.
  /// </summary>
  public string? Scope { get; set; }

  /// <summary>
  ///  Extra query parameters to be added when requesting the token.
  /// </summary>
  public string? ExtraQueryParams { get; set; }

  /// <summary>
  ///  Converts automapper class to domain class.
  /// </summary>
  /// <returns>Instance of domain class.</returns>
  public ClientCredentials ToDomain()
  {
    // A plain field-by-field copy; ClientId and ClientSecret pass through unchanged, and any
    // property added to this entity must also be mapped here and in FromDomain to survive the
    // round trip.
    return new ClientCredentials
    {
      // OAuth2Authentication properties
      Id = Id,
      ParentId = ParentId,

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
  public static OAuth2ClientCredentialsAuthentication<T, TU, TMode> FromDomain(ClientCredentials domainObject, T parent)
  {
    // The domain object has no parent reference, so the caller supplies it; ParentId is still
    // copied from the domain object, so both should name the same configuration.
    return new OAuth2ClientCredentialsAuthentication<T, TU, TMode>
    {
      // Key
      Id = domainObject.Id,
      ParentId = domainObject.ParentId,

      // Navigational properties
      Parent = parent,

      // Own, scalar properties
      Scope = domainObject.Scope,

      AccessTokenUrl = domainObject.AccessTokenUrl,
      ClientId = domainObject.ClientId,
      ClientSecret = domainObject.ClientSecret,
      ExtraQueryParams = domainObject.ExtraQueryParams
    };
  }

  /// <inheritdoc />
  public override IClientAuthentication ToDomainAuthentication()
  {
    // Gives the base-typed view of this flow, returning the ClientCredentials domain object.
    return ToDomain();
  }
}
